using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with an icon before a text and, when shown, a smaller text under it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconStackCard : StackCardBase
    {
        public IconStackCard()
        {
            InitializeComponent();
        }
    }
}
