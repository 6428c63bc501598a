/*
 * Code-behind for a page derived from EventPageViewBase, with its XAML compiled at build time.
 */
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileView : EventPageViewBase
    {
		public MyProfileView()
        {
            // Builds the XAML-defined elements; named elements are null until this runs.
            InitializeComponent();
		}       
	}
}
