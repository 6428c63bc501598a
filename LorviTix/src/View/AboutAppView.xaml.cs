/*
 * Code-behind for an about page whose tap handler opens an external web site and, when bound to an
 * AboutAppViewModel, records an analytics event for it.
 */
using System;
using LorviTix.ViewModel;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutAppView : EventPageViewBase
    {
        public AboutAppView()
        {
            InitializeComponent();
        }

        private void NavigateToPelvovan(object sender, EventArgs e)
        {
            try
            {
                Launcher.OpenAsync(new Uri("https://www.pelvovan.example"));
                // The as-cast yields null for any other binding context, so tracking is skipped
                // instead of throwing.
                AboutAppViewModel about = BindingContext as AboutAppViewModel;
                if (about != null)
                {
                    // The event name joins the event's ID and the site with a comma, so ID 42
                    // gives "42," followed by the site name.
                    Analytics.TrackEvent($"{about.Event.EventId},www.pelvovan.example");
                }
            }
            catch
            {
            }
        }
    }
}
