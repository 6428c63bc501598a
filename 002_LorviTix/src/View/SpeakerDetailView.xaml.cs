using LorviTix.UI;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakerDetailView : EventPageViewBase
    {
        public SpeakerDetailView()
        {
            // Builds the compiled layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
