/*
 * Page code-behind whose layout comes from XAML compiled at build time; construction only loads
 * it.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelDetailView : EventPageViewBase
    {
        public TravelDetailView()
        {
            // Creates the XAML-declared elements, which must exist before any named element is
            // used.
            InitializeComponent();
        }
    }
}
