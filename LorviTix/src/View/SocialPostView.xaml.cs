/*
 * Code-behind for a Grid whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPostView : Grid
    {
        public SocialPostView()
        {
            // Builds the XAML-declared children; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
