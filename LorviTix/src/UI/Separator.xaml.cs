/*
 * Code-behind for a ContentView that exposes a bindable Color property, which markup can set or
 * bind.
 */
using Xamarin.Forms;



namespace LorviTix.UI
{
    public partial class Separator : ContentView
    {

        /// <summary>
        /// Bindings to Color default to one way, from the source to this view.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create("Color", typeof(Color), typeof(Separator), null, BindingMode.OneWay);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set
            {
                // Skips the write and the change notification when the value is unchanged.
                if (Color != value)
                {
                    SetValue(ColorProperty, value);
                    OnPropertyChanged();
                }
            }
        }

        public Separator()
        {
            InitializeComponent();

        }

    }
}
