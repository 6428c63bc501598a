using System;
using System.Diagnostics;
using System.Threading.Tasks;
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.View;
using LorviTix.ViewModel;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// The data version the app stores with the event; a stored event of another version is
        /// not resumed.
        /// </summary>
        const string APP_DATA_VERSION = "3.32";

        static bool _servicesRegistered;

        public App()
        {
            InitializeComponent();

            // The services live as long as the process, as EventManager keeps them; an App made
            // again, when Android recreates the activity, uses the same ones.
            if (!_servicesRegistered)
            {
                FreshIOC.Container.Register<ILocalStorage, LocalStorage>();
                FreshIOC.Container.Register<IMobileApi, MobileApi>();
                FreshIOC.Container.Register<IModelDataUpdater, ModelDataUpdater>();
                FreshIOC.Container.Register<IEventManager, EventManager>();
                FreshIOC.Container.Register<ISocialHub, SocialHub>();
                FreshIOC.Container.Register<IChatHub, ChatHub>();
                FreshIOC.Container.Register<INotificationSegmentation, NotificationSegmentation>();
                DependencyService.Register<IDialogService, DialogService>();
                FreshPageModelResolver.PageModelMapper = new MvvmMapper();
                _servicesRegistered = true;
            }

            Localizer.Init();

            // A stored event of this data version is resumed; anything else starts at the event code.
            var localStorage = FreshIOC.Container.Resolve<ILocalStorage>();
            var eventManager = FreshIOC.Container.Resolve<IEventManager>();
            if (localStorage.LoadObject<bool>("IsEventLoaded") && localStorage.LoadObject<string>("AppDataVersion") == APP_DATA_VERSION)
            {
                eventManager.LoadEvent();
                if (eventManager.EventModel != null)
                {
                    NavigateToEventPage<EventDataUpdateViewModel>(null, eventManager.EventModel, isGestureEnabled: false);
                    return;
                }
            }
            NavigateToNonEventPage<EventSelectViewModel>(null);
        }

        /// <summary>
        /// Back from the background, the event's data is brought up to date.
        /// </summary>
        protected override void OnResume()
        {
            FreshIOC.Container.Resolve<IEventManager>().RefreshEventData();
        }

        public static AppConfig AppConfig { get; } = new AppConfig();

        /// <summary>
        /// Width of the screen in device-independent units, set by the platform.
        /// </summary>
        public static double ScreenWidth { get; set; }

        /// <summary>
        /// The event and user the app is busy with, for error reports.
        /// </summary>
        public static int EventId { get; set; }

        public static string EventCode { get; set; }

        public static string ConfirmationNumber { get; set; }

        /// <summary>
        /// Shows a page of the event: the event's menu beside a navigation stack that starts with
        /// the page. The menu stays while the event is open; the page replaces the previous one.
        /// A menu page's view is reported.
        /// </summary>
        public static void NavigateToEventPage<T>(string pageName, DataUpdatePageModelBase model, bool isGestureEnabled = true) where T : FreshBasePageModel
        {
            if (pageName != null)
                ReportPageView(pageName, model);
            if (!(Current.MainPage is RootPage rootPage))
            {
                rootPage = new RootPage { Flyout = FreshPageModelResolver.ResolvePageModel<EventMenuViewModel>(null) };
                rootPage.IsPresentedChanged += (sender, e) =>
                {
                    if (rootPage.IsPresented)
                        (rootPage.Flyout as EventMenuView)?.OnMenuVisible();
                };
            }
            rootPage.Detail = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<T>(model));
            rootPage.IsGestureEnabled = isGestureEnabled;
            Current.MainPage = rootPage;
        }

        /// <summary>
        /// Shows a page outside any event, in a navigation stack of its own.
        /// </summary>
        public static void NavigateToNonEventPage<T>(object initData) where T : FreshBasePageModel
        {
            Current.MainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<T>(initData));
        }

        /// <summary>
        /// Leaves the event for the event-code page: the hubs are disconnected and the event is no
        /// longer resumed at the next start. It runs on the main thread, and does nothing when no
        /// event is shown, so a second call in a row is harmless.
        /// </summary>
        public static void ExitEvent()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!(Current.MainPage is RootPage))
                    return;
                EventViewModel.Current.DisconnectFromSignalR();
                EventViewModel.Current.ClearSignalRData();
                FreshIOC.Container.Resolve<IEventManager>().ClearEventData();
                FreshIOC.Container.Resolve<ILocalStorage>().SaveObject<bool>("IsEventLoaded", false);
                ConfirmationNumber = null;
                NavigateToNonEventPage<EventSelectViewModel>(null);
            });
        }

        /// <summary>
        /// Closes the event's menu if it is open.
        /// </summary>
        public static Task CloseMenu()
        {
            if (Current.MainPage is RootPage rootPage && rootPage.IsPresented)
                rootPage.IsPresented = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Counts the view of a menu page, as the login counts the login: in the analytics and in
        /// the event's item log.
        /// </summary>
        public static async void ReportPageView(string pageName, DataUpdatePageModelBase model)
        {
            try
            {
                Analytics.TrackEvent($"{model.Event.EventId},{pageName}");
                await FreshIOC.Container.Resolve<IMobileApi>().SetAppItemLog(model.Event.ApiSettings, new AppItemLog
                {
                    EventID = model.Event.EventId,
                    MenuItemId = model.AppMenuItemId,
                    ConfirmationNumber = model.Event.ConfirmationNumber
                });
            }
            catch (Exception ex)
            {
                ReportError(ex, false, "App.ReportPageView()", pageName);
            }
        }

        /// <summary>
        /// Writes the error, where it happened and what was being done to the app's log. It never
        /// throws and shows nothing, so it may be called from any thread; userNotified tells
        /// whether the caller shows its own message.
        /// </summary>
        public static void ReportError(Exception ex, bool userNotified, string description, string detail = "")
        {
            try
            {
                var line = $"[error] {description} {detail}{(userNotified ? " (user notified)" : "")}: {ex?.GetType().Name}: {ex?.Message}";
                Console.Error.WriteLine(line);
                Debug.WriteLine(line);
            }
            catch
            {
            }
        }

        void OnMenuIconTapped(object sender, EventArgs e)
        {
            if (MainPage is RootPage rootPage)
                rootPage.IsPresented = true;
        }

        async void OnBackIconTapped(object sender, EventArgs e)
        {
            var page = (sender as Element)?.Parent;
            while (page != null && !(page is Page))
                page = page.Parent;
            if (page is Page current && current.Navigation.NavigationStack.Count > 1)
                await current.Navigation.PopAsync();
        }
    }
}
