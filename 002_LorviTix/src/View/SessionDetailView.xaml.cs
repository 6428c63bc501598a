using LorviTix.Resources.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionDetailView : EventPageViewBase
    {
        public SessionDetailView()
        {
            // Builds the markup layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
