/*
 * Builds the compiled XAML menu page and passes a menu-visible signal on to its view model.
 */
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
        /// Does nothing unless BindingContext is an EventMenuViewModel.
        /// </summary>
        public void OnMenuVisible()
        {
            (BindingContext as ViewModel.EventMenuViewModel)?.OnMenuVisible();
        }
    }
}
