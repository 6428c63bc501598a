/*
 * Grid-based view whose content is built from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuTile : Grid
    {

        public MenuTile()
        {
            InitializeComponent();
        }
    }
}
