using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInView : EventPageViewBase {
        

        public CheckInView() {
            // Builds the compiled XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
