/*
 * Code-behind for a compiled XAML page deriving from EventPageViewBase.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapsView : EventPageViewBase
    {
        public MapsView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
