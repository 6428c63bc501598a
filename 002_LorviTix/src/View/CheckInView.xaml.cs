using LorviTix.Utils;
using Plugin.Calendars;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.SimpleAudioPlayer;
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
