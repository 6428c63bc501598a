using System.Collections.Generic;
using FreshMvvm;
using LorviTix.Enum;
using LorviTix.Logic;
using LorviTix.Logic.Notification;
using LorviTix.Logic.Security;
using LorviTix.Logic.Theme;
using LorviTix.Model;
using LorviTix.PageModel;
using LorviTix.Resources;
using LorviTix.UI;
using LorviTix.UI.ScreenModel;
using Microsoft.AppCenter.Analytics;
using Plugin.Calendars.Abstractions;
using Stormlion.PhotoBrowser;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IList = System.Collections.IList;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionDetailView : EventPageViewBase
    {
        /// <summary>
        /// Code-behind for the session detail page; layout, bindings and tap commands all live in
        /// the XAML, so behaviour changes belong in the page model.
        /// </summary>
        public SessionDetailView()
        {
            // Must run first: it builds the compiled XAML tree that the bindings attach to.
            this.InitializeComponent();
        }
    }
}
