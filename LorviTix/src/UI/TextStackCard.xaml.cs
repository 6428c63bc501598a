using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with a text and, when shown, a smaller text under it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextStackCard : StackCardBase
    {
        public TextStackCard()
        {
            InitializeComponent();
        }
    }
}
