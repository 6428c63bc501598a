/*
 * Code-behind for a XAML page deriving from EventPageViewBase, with its XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExhibitorDetailView : EventPageViewBase
    {
        public ExhibitorDetailView() : base()
        {
            // Builds the controls declared in the page's XAML; the base constructor has already
            // run.
            InitializeComponent();
        }
    }
}
