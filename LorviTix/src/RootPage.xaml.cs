/*
 * Flyout root page from compiled XAML, showing its flyout over the detail rather than beside it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : FlyoutPage
    {
        public RootPage()
        {
            InitializeComponent();
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
        }
    }
}
