/*
 * Xamarin.Forms page whose layout and controls come from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendeeDetailView : EventPageViewBase
    {
        public AttendeeDetailView()
        {
            // Creates the XAML-declared controls; they are null before this call.
            InitializeComponent();
        }
    }
}
