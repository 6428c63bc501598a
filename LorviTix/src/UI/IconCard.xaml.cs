/*
 * Adds a CenterText option to CardBase and gives subclasses the XAML's icon label and icon
 * background, so they can restyle the icon without their own markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with an icon before its text.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconCard : CardBase
    {
        public static readonly BindableProperty CenterTextProperty = BindableProperty.Create(nameof(CenterText), typeof(bool), typeof(IconCard), false);

        public IconCard()
        {
            InitializeComponent();
        }

        public bool CenterText
        {
            get => (bool)GetValue(CenterTextProperty);
            set => SetValue(CenterTextProperty, value);
        }

        /// <summary>
        /// These accessors are protected so that subclasses such as IconColorCard can bind the
        /// icon's colours to their own properties.
        /// </summary>
        protected Label IconLabel => iconLabel;

        protected BoxView IconBackground => iconBackground;
    }
}
