/*
 * Xamarin.Forms page whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotlineView : EventPageViewBase
    {
        public HotlineView()
        {
            // Creates the XAML-declared controls; named elements are null before this.
            InitializeComponent();
        }
    }
}
