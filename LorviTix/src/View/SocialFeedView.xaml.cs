/*
 * Code-behind for a XAML page derived from EventPageViewBase, with its XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialFeedView : EventPageViewBase
    {
        public SocialFeedView()
        {
            // Builds the elements declared in the paired XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
