using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventMenuView : EventPageViewBase
    {
        public EventMenuView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Does nothing unless the binding context is an EventMenuViewModel.
        /// </summary>
        public void OnMenuVisibile()
        {
            (BindingContext as ViewModel.EventMenuViewModel)?.OnMenuVisibile();
        }
    }
}
