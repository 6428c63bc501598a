using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with a text.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextCard : CardBase
    {
        public TextCard()
        {
            InitializeComponent();
        }
    }
}
