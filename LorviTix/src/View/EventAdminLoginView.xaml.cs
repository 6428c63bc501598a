/*
 * Code-behind for a Xamarin.Forms page built on EventPageViewBase, with its XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventAdminLoginView : EventPageViewBase
    {
        public EventAdminLoginView()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
