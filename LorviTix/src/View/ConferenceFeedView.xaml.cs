/*
 * Code-behind for a build-time-compiled XAML page deriving from EventPageViewBase.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenceFeedView : EventPageViewBase
    {
        public ConferenceFeedView()
        {
            // Builds the XAML-defined layout; named elements exist only after this call.
            InitializeComponent();
        }
    }

}
