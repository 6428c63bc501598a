using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// Covers its page while the page's view model is busy, with the busy message; it fills the
    /// AbsoluteLayout it is put in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyIndicator : Grid
    {
        /// <summary>
        /// Hides the page fully instead of dimming it.
        /// </summary>
        public static readonly BindableProperty UseSolidBackColorProperty = BindableProperty.Create(nameof(UseSolidBackColor), typeof(bool), typeof(BusyIndicator), false,
            propertyChanged: (bindable, oldValue, newValue) => ((BusyIndicator)bindable).background.Opacity = (bool)newValue ? 1 : 0.7);

        public BusyIndicator()
        {
            InitializeComponent();
        }

        public bool UseSolidBackColor
        {
            get => (bool)GetValue(UseSolidBackColorProperty);
            set => SetValue(UseSolidBackColorProperty, value);
        }
    }
}
