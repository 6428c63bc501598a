/*
 * Page code-behind that only builds its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HousingDetailView : EventPageViewBase
    {
        public HousingDetailView()
        {
            // Loads the page's XAML, compiled at build time per the class attribute.
            InitializeComponent();
        }
    }
}
