/*
 * Code-behind view whose only work is building the layout declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorDetailView : EventPageViewBase
    {
        public SponsorDetailView()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
