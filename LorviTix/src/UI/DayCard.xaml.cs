/*
 * A Grid-based card whose XAML layout is loaded by InitializeComponent, exposing two bindable
 * string properties, Day and Date. Each setter skips equal values, stores through SetValue and
 * raises a change notification.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayCard : Grid
    {
        /// <summary>
        /// The value defaults to null, flows one way from source to card, and has no validation or
        /// change callbacks.
        /// </summary>
        public static readonly BindableProperty DayProperty = BindableProperty.Create(nameof(Day), typeof(string), typeof(DayCard), default(string), 
            BindingMode.OneWay, null, null, null, null);
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(string), typeof(DayCard), default(string),
            BindingMode.OneWay, null, null, null, null);
        public DayCard()
        {
            InitializeComponent();
        }

        public string Day
        {
            get => (string)GetValue(DayProperty);
            set
            {
                // The comparison is ordinal, so a value that differs only in case still updates.
                if(string.Equals(Day, value))
                    return;

                SetValue(DayProperty, value);
                OnPropertyChanged(nameof(Day));
            }
        }

        public string Date
        {
            get => (string)GetValue(DateProperty);
            set
            {
                if (string.Equals(Date, value))
                    return;

                SetValue(DateProperty, value);
                OnPropertyChanged(nameof(Date));
            }
        }
    }
}
