/*
 * Page built from XAML compiled at build time; the constructor body just loads that markup on top
 * of EventPageViewBase.
 */
using FreshMvvm;
using LorviTix.UI;
using LorviTix.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendeesView : EventPageViewBase
    {
        public AttendeesView()
        {
            // Loads the controls from the paired XAML; named elements stay unset until this call.
            InitializeComponent();
        }
    }
}
