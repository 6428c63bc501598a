/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventLoginView : ContentPage
    {
        public EventLoginView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
