/*
 * Code-behind for a page whose XAML is compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [Xamarin.Forms.Xaml.XamlCompilationAttribute (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class EventSelectView : global::Xamarin.Forms.ContentPage
    {
        public EventSelectView()
        {
            // Builds the XAML-declared controls; named elements stay null until this returns.
            this.InitializeComponent ();
        }
    }
}
