using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with an icon, a text and a switch; the switch is bound both ways.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconSwitchCard : CardBase
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(IconSwitchCard), false, BindingMode.TwoWay);

        public IconSwitchCard()
        {
            InitializeComponent();
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }
    }
}
