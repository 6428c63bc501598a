/*
 * Code-behind for a XAML page based on EventPageViewBase, with its XAML compiled at build time.
 */
using LorviTix.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDataUpdateView : EventPageViewBase
    {
        public EventDataUpdateView()
        {
            // Builds the controls declared in XAML, so named elements are null until this runs.
            InitializeComponent();
        }
    }
}
