/*
 * Holds the view model for the currently open event. It turns the EventModel into bindable
 * colours, fonts, images and a list of authorized pages, and keeps a lookup of user profiles by
 * confirmation number. A static Current points at the newest instance built with storage, and
 * creating a new one unsubscribes the previous instance from its hubs. Init calls
 * UpdateEventViewModelData to refresh all bindings, save the model when flagged and rebuild the
 * page and user lists. After the initial login, ConnectToSignalR loads saved history, initializes
 * each hub, subscribes a handler and connects in the background. The two handlers merge incoming
 * posts and chat messages into the stored history, save it, re-raise their own events and show
 * toast pop-ups, at most one per kind during the first ten seconds after connecting.
 */
using FreshMvvm;
using Com.OneSignal;
using LorviTix.Data;
using LorviTix.Model;
using Newtonsoft.Json.Linq;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Toasts;
using System.IO;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Exposes one event's model to the UI and receives social feed and chat hub traffic for that
    /// event.
    /// </summary>
    public class EventViewModel : DataUpdatePageViewModelBase<EventModel>
    {
        #region Private Properties

        /// <summary>
        /// Storage for the event model, under the key CurrentEvent, and for the social feed and
        /// chat history files.
        /// </summary>
        private ILocalStorage _localStorage;
        /// <summary>
        /// The constructor stores the hubs with as-casts, so a hub object of any other ISocialHub
        /// or IChatHub type leaves its field null, and every hub call in this class is then skipped
        /// for it.
        /// </summary>
        private SocialHub _socialHub;
        private ChatHub _chatHub;

        /// <summary>
        /// The base64 splash data that EventSplashImageSource was last built from. Comparing
        /// against it avoids building a new image source, and raising a property change, when the
        /// model still carries the same splash image.
        /// </summary>
        private string _splashImageData;

        /// <summary>
        /// Profiles keyed by confirmation number. UpdateUserList rebuilds it from scratch on every
        /// data update, and GetProfile reads it.
        /// </summary>
        Dictionary<string, IProfilePageModelBase> _userList;
        /// <summary>
        /// Length of the quiet window after ConnectToSignalR during which toast pop-ups are limited
        /// to one per kind; see NotificationStartupDelayComplete.
        /// </summary>
        const int STARTUP_NOTIFICATION_DELAY = 10000; // Milliseconds
        /// <summary>
        /// Set each time ConnectToSignalR passes its checks. Until then it holds DateTime.MinValue,
        /// so the quiet window counts as already over.
        /// </summary>
        private DateTime _signalRConnectionTime;

        #endregion

        #region Static Properties

        /// <summary>
        /// Starts as a placeholder built with null services, which neither replaces itself nor
        /// subscribes to anything; the first instance created with storage takes its place.
        /// </summary>
        public static EventViewModel Current { get; private set; } = new EventViewModel(null, null, null);

        #endregion

        #region Constructors

        /// <summary>
        /// Only an instance given storage is wired up and becomes Current; with null storage, as
        /// for the placeholder, the services stay null. The hubs are only stored here, not
        /// initialized or connected.
        /// </summary>
        public EventViewModel(ILocalStorage localStorage, ISocialHub socialHub, IChatHub chatHub)
            : base(true)
        {
            if (localStorage != null)
            {
                _localStorage = localStorage;
                _socialHub = socialHub as SocialHub;
                _chatHub = chatHub as ChatHub;

                // Unsubscribing the old Current first stops it from also handling hub events after
                // this instance takes over. The placeholder's hubs are null, so these calls do
                // nothing for it.
                if (EventViewModel.Current != null)
                {
                    EventViewModel.Current.UnregisterFromSocialFeedNotifications();
                    EventViewModel.Current.UnregisterFromChatNotifications();
                }

                EventViewModel.Current = this;
            }
        }

        #endregion

        #region DataUpdatePageViewModelBase Implementation

        /// <summary>
        /// UpdateEventViewModelData reads Model, so it runs after the base initialization.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            UpdateEventViewModelData();
        }

        /// <summary>
        /// Refreshes every derived binding from Model and can be called again whenever the model
        /// changes. A missing model ends the event through App.ExitEvent instead of clearing state.
        /// Exceptions are reported, not rethrown, so a failure part way leaves the view model
        /// partly refreshed.
        /// </summary>
        public void UpdateEventViewModelData()
        {
            try
            {
                if (Model == null)
                {
                    App.ExitEvent();
                    return;
                }

                // New wrapper objects are built from the model's colour, font and icon on every
                // call.
                EventColor = new EventColorViewModel(Model.Color);
                EventFont = new EventFontViewModel(Model.Font);
                EventIcon = new EventIconViewModel(Model.Icon);

                EventLocalizer = Localizer.Instance;

                EventTimeZone = Model.Settings.TimeZone;
                EventLanguages = Model.Languages;

                if (Model?.SplashImageData != null)
                {
                    // Decoding is deferred: FromStream keeps the lambda, and each load of the
                    // image decodes _splashImageData into a new MemoryStream. Only a changed
                    // string builds a new source, and SplashImageFill is also applied only here.
                    // So a refresh with identical base64 keeps both the source and the aspect as
                    // they were.
                    if (Model.SplashImageData != _splashImageData)
                    {
                        _splashImageData = Model.SplashImageData;
                        EventSplashImageSource = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(_splashImageData)));
                        EventSplashImageAspect = Model.SplashImageFill ? Aspect.AspectFill : Aspect.AspectFit;
                    }

                    // The about page reuses the splash image as its menu image, both as raw base64
                    // and as the ready image source.
                    if (EventSplashImageSource != null)
                    {
                        Model.AboutPage.MenuImageData = Model.SplashImageData;
                        Model.AboutPage.MenuImage = EventSplashImageSource;
                    }
                }
                else
                {
                    EventSplashImageSource = null;
                }

                if (Model?.MenuBannerImageData != null)
                {
                    // Unlike the splash image, the menu banner, navigation icon and background
                    // sources are rebuilt on every call. Each lambda reads the model's base64
                    // property when the image loads, not when the source is created.
                    EventMenuImage = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(Model.MenuBannerImageData)));
                }
                else
                {
                    EventMenuImage = null;
                }

                if (Model?.NavigationIconImageData != null)
                {
                    NavigationIconImage = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(Model.NavigationIconImageData)));
                }
                else
                {
                    NavigationIconImage = null;
                }

                if (Model?.EventBackgroundImageData != null)
                {
                    EventBackgroundImage = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(Model.EventBackgroundImageData)));
                }
                else
                {
                    EventBackgroundImage = null;
                }

                // Writes the model as an EventLoginModel under the key CurrentEvent only when it
                // is flagged, then clears the flag so later refreshes skip the write until
                // something sets it again.
                if (Model.IsSaveRequired)
                {
                    _localStorage.SaveObject<EventLoginModel>("CurrentEvent", Model);
                    Model.IsSaveRequired = false;
                }

                // The collection is emptied and refilled in place, not replaced, so views bound to
                // EventPages get collection change notifications on the same reference.
                EventPages.Clear();

                foreach (DataUpdatePageModelBase page in Model.Pages)
                {
                    // Pages the model does not authorize get no view model, so they do not appear
                    // in EventPages.
                    if (Model.IsPageAuthorized(page))
                    {
                        // Each page gets its own generic view model, initialized with the page as
                        // its init data.
                        IDataUpdatePageViewModel newView = new DataUpdatePageViewModelBase<DataUpdatePageModelBase>(true);
                        newView.Init(page);

                        EventPages.Add(newView);
                    }
                }

                // Rebuilds the profile lookup from the model's user profile and its directory
                // lists.
                UpdateUserList();

                // Raised explicitly because the setters above stay silent when the new value
                // equals the old one. ShowNavigationBar is not set anywhere in this class, so this
                // is its change notification here.
                RaisePropertyChanged("ShowNavigationBar");
                RaisePropertyChanged("EventMenuImage");
                RaisePropertyChanged("EventSplashImageSource");
                RaisePropertyChanged("EventSplashImageAspect");
            }
            catch (Exception e)
            {
                App.ReportError(e, false, "EventViewModel.UpdateEventViewModelData()", "");
            }
        }

        #endregion
        
        #region Event Specific Properties
        
        /// <summary>
        /// These read-through properties fall back to 0, null and false when there is no model.
        /// </summary>
        public int EventId => Model == null ? 0 : Model.EventId;
        public string ConfirmationNumber => Model?.ConfirmationNumber;
        public bool IsTiledNavigation => Model == null ? false : Model.IsTiledNavigation;
        
        private EventColorViewModel eventColor;
        /// <summary>
        /// Each bindable property below follows one pattern: the setter returns early when Equals
        /// reports no change; otherwise it stores the value and raises PropertyChanged with the
        /// property name.
        /// </summary>
        public EventColorViewModel EventColor
        {
            get => eventColor;
            set
            {
                if (Equals(eventColor, value))
                {
                    return;
                }

                eventColor = value;
                RaisePropertyChanged("EventColor");
            }
        }

        private EventFontViewModel eventFont;
        public EventFontViewModel EventFont
        {
            get => eventFont;
            set
            {
                if (Equals(eventFont, value))
                {
                    return;
                }

                eventFont = value;
                RaisePropertyChanged("EventFont");
            }
        }

        private EventIconViewModel eventIcon;
        public EventIconViewModel EventIcon
        {
            get => eventIcon;
            set
            {
                if (Equals(eventIcon, value))
                {
                    return;
                }

                eventIcon = value;
                RaisePropertyChanged("EventIcon");
            }
        }

        private TimeZoneInfo eventTimeZone;
        public TimeZoneInfo EventTimeZone
        {
            get => eventTimeZone;
            set
            {
                if (Equals(eventTimeZone, value))
                {
                    return;
                }

                eventTimeZone = value;
                RaisePropertyChanged("EventTimeZone");
            }
        }

        /// <summary>
        /// List does not override Equals, so the comparison is by reference. Assigning the same
        /// list instance raises nothing, while a new list with identical contents does raise a
        /// change.
        /// </summary>
        private List<string> eventLanguages;
        public List<string> EventLanguages
        {
            get => eventLanguages;
            set
            {
                if (Equals(eventLanguages, value))
                {
                    return;
                }

                eventLanguages = value;
                RaisePropertyChanged("EventLanguages");
            }
        }

        /// <summary>
        /// Created once and, within this class, only cleared and refilled, never reassigned.
        /// </summary>
        private ObservableCollection<IDataUpdatePageViewModel> eventPages = new ObservableCollection<IDataUpdatePageViewModel>();
        public ObservableCollection<IDataUpdatePageViewModel> EventPages
        {
            get => eventPages;
            set
            {
                if (Equals(eventPages, value))
                {
                    return;
                }

                eventPages = value;
                RaisePropertyChanged("EventPages");
            }
        }

        public string EventName => Model.Settings.EventName;

        private bool pendingNavigation = false;
        public bool PendingNavigation
        {
            get => pendingNavigation;
            private set
            {
                if (pendingNavigation == value)
                {
                    return;
                }

                pendingNavigation = value;
                RaisePropertyChanged("PendingNavigation");
            }
        }

        private ImageSource eventSplashImageSource;
        public ImageSource EventSplashImageSource
        {
            get => eventSplashImageSource;
            set
            {
                if (Equals(eventSplashImageSource, value))
                {
                    return;
                }

                eventSplashImageSource = value;
                RaisePropertyChanged("EventSplashImageSource");
            }
        }

        /// <summary>
        /// Aspect is an enum, so it is compared with == rather than Equals.
        /// </summary>
        private Aspect eventSplashImageAspect;
        public Aspect EventSplashImageAspect
        {
            get => eventSplashImageAspect;
            set
            {
                if (eventSplashImageAspect == value)
                {
                    return;
                }

                eventSplashImageAspect = value;
                RaisePropertyChanged("EventSplashImageAspect");
            }
        }

        private ImageSource eventMenuImage;
        public ImageSource EventMenuImage
        {
            get => eventMenuImage;
            set
            {
                if (Equals(eventMenuImage, value))
                {
                    return;
                }

                eventMenuImage = value;
                RaisePropertyChanged("EventMenuImage");
            }
        }

        private ImageSource navigationIconImage;
        public ImageSource NavigationIconImage
        {
            get => navigationIconImage;
            set
            {
                if (Equals(navigationIconImage, value))
                {
                    return;
                }

                navigationIconImage = value;
                RaisePropertyChanged("NavigationIconImage");
            }
        }

        private ImageSource eventBackgroundImage;
        public ImageSource EventBackgroundImage
        {
            get => eventBackgroundImage;
            set
            {
                if (Equals(eventBackgroundImage, value))
                {
                    return;
                }

                eventBackgroundImage = value;
                RaisePropertyChanged("EventBackgroundImage");
            }
        }

        private Localizer eventLocalizer;
        public Localizer EventLocalizer
        {
            get => eventLocalizer;
            set
            {
                if (Equals(eventLocalizer, value))
                {
                    return;
                }

                eventLocalizer = value;
                RaisePropertyChanged("EventLocalizer");
            }
        }

        /// <summary>
        /// Read by SocialHub_OnUpdatePost. While it is true, posts are still merged, saved and
        /// re-raised, but no pop-up is shown.
        /// </summary>
        private bool suppressSocialFeedNotifications;
        public bool SuppressSocialFeedNotifications
        {
            get => suppressSocialFeedNotifications;
            set
            {
                if (suppressSocialFeedNotifications == value)
                {
                    return;
                }

                suppressSocialFeedNotifications = value;
                RaisePropertyChanged("SuppressSocialFeedNotifications");
            }
        }

        /// <summary>
        /// Chat id whose incoming messages produce no pop-up. Messages for that chat are still
        /// stored, acknowledged and re-raised.
        /// </summary>
        private string suppressNotificationsForChatId;
        public string SuppressNotificationsForChatId
        {
            get => suppressNotificationsForChatId;
            set
            {
                // string.Equals treats two nulls as equal, so setting null over an existing null
                // raises nothing.
                if (string.Equals(suppressNotificationsForChatId, value))
                {
                    return;
                }

                suppressNotificationsForChatId = value;
                RaisePropertyChanged("SuppressNotificationsForChatId");
            }
        }

        /// <summary>
        /// Set by ChatHub_OnNewChatMessage to the conversation whose pop-up was clicked, just
        /// before it navigates to the chat page.
        /// </summary>
        private ChatDetailModel activeChat;
        public ChatDetailModel ActiveChat
        {
            get => activeChat;
            set
            {
                if (Equals(activeChat, value))
                {
                    return;
                }

                activeChat = value;
                RaisePropertyChanged("ActiveChat");
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when no social feed history is present, so any real update
        /// time compares as later.
        /// </summary>
        public DateTime LastSocialFeedUpdateTime
        {
            get => Model?.SocialFeed?.History == null ? DateTime.MinValue : Model.SocialFeed.History.LastUpdateTime;
        }

        /// <summary>
        /// Set when the first generic new-messages pop-up is shown during the startup window. While
        /// it is true, further messages in that window produce no pop-up.
        /// </summary>
        private bool newChatMessagesShown;
        public bool NewChatMessagesShown
        {
            get => newChatMessagesShown;
            set
            {
                if (newChatMessagesShown == value)
                {
                    return;
                }

                newChatMessagesShown = value;
                RaisePropertyChanged("NewChatMessagesShown");
            }
        }

        /// <summary>
        /// Works like NewChatMessagesShown, but for like pop-ups on the user's own posts. During
        /// the startup window it limits them to one.
        /// </summary>
        private bool newSocialPostLikeShown;
        public bool NewSocialPostLikeShown
        {
            get => newSocialPostLikeShown;
            set
            {
                if (newSocialPostLikeShown == value)
                {
                    return;
                }

                newSocialPostLikeShown = value;
                RaisePropertyChanged("NewSocialPostLikeShown");
            }
        }

        /// <summary>
        /// The same one-pop-up limit during the startup window, for comments on the user's own
        /// posts.
        /// </summary>
        private bool newSocialPostCommentShown;
        public bool NewSocialPostCommentShown
        {
            get => newSocialPostCommentShown;
            set
            {
                if (newSocialPostCommentShown == value)
                {
                    return;
                }

                newSocialPostCommentShown = value;
                RaisePropertyChanged("NewSocialPostCommentShown");
            }
        }

        /// <summary>
        /// Compares the UTC time elapsed since the last connection with the 10000 ms window.
        /// Example: a connection at time t gives false at t plus 9 seconds, since 9000 is not above
        /// 10000, and true at t plus 10.5 seconds. With no connection yet, the MinValue start time
        /// makes it true.
        /// </summary>
        public bool NotificationStartupDelayComplete => (DateTime.UtcNow - _signalRConnectionTime).TotalMilliseconds > STARTUP_NOTIFICATION_DELAY;

        /// <summary>
        /// Preloads the saved social feed history so the social feed can be populated
        /// before the new social feed data has been loaded.
        /// </summary>
        public void LoadSocialFeedHistory()
        {
            // The saved file is read only when the feed is a menu item and its history is not yet
            // marked loaded, so a successful load happens once per feed.
            if (Model?.SocialFeed != null &&
                Model.SocialFeed.IsMenuItem &&
                !Model.SocialFeed.IsHistoryLoaded)
            {
                // Requires a confirmation number or admin rights, the same rule ConnectToSignalR
                // applies to the social hub.
                if (!string.IsNullOrWhiteSpace(Model?.ConfirmationNumber) || Model.IsAdmin)
                {
                    if (!string.IsNullOrWhiteSpace(Model?.SocialFeed?.HistoryFileName))
                    {
                        SocialFeedStorageModel newSocialFeed = _localStorage.LoadObject<SocialFeedStorageModel>(Model.SocialFeed.HistoryFileName);
                        // The loaded flag is set only when LoadObject returns a value. When it
                        // returns null, the flag stays false and the next call reads the file
                        // again.
                        if (newSocialFeed != null)
                        {
                            Model.SocialFeed.History = newSocialFeed;
                            Model.SocialFeed.IsHistoryLoaded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Preloads the saved chat history so the chat display can be populated quickly.
        /// </summary>
        public void LoadChatHistory()
        {
            if (Model?.Chat != null &&
                Model.Chat.IsMenuItem &&
                !Model.Chat.IsHistoryLoaded)
            {
                // Unlike the social feed, there is no admin exception here: a confirmation number
                // is required.
                if (!string.IsNullOrWhiteSpace(Model?.ConfirmationNumber))
                {
                    if (!string.IsNullOrWhiteSpace(Model?.Chat?.HistoryFileName))
                    {
                        ChatStorageModel newChat = _localStorage.LoadObject<ChatStorageModel>(Model.Chat.HistoryFileName);
                        if (newChat != null)
                        {
                            Model.Chat.History = newChat;
                            Model.Chat.IsHistoryLoaded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets up live updates once the initial login is done. A hub is prepared only when it
        /// exists, its page is a menu item and it is not yet initialized. So a repeated call after
        /// a successful setup leaves that hub alone.
        /// </summary>
        public void ConnectToSignalR()
        {
            try
            {
                if (Model == null || !Model.InitialLoginComplete)
                {
                    return;
                }

                if (_socialHub == null && _chatHub == null)
                {
                    return;
                }

                if (!string.IsNullOrWhiteSpace(ConfirmationNumber) || Model.IsAdmin)
                {
                    // Restarts the pop-up quiet window. It is recorded before any connection
                    // starts, so the ten seconds count from this call, not from when a hub
                    // finishes connecting.
                    _signalRConnectionTime = DateTime.UtcNow;

                    if (_socialHub != null && Model.SocialFeed.IsMenuItem && !_socialHub.IsInitialized)
                    {
                        // History is loaded before the handler is subscribed, so incoming posts
                        // merge into the saved feed.
                        LoadSocialFeedHistory();

                        // Init must come first, because ConnectToSocialFeed only connects a hub
                        // that reports IsInitialized.
                        _socialHub.Init();
                        RegisterForSocialFeedNotifications();

                        // The connection runs on a thread-pool task that is not awaited. This
                        // method returns at once, and its catch block does not see errors thrown
                        // while connecting.
                        Task.Run(async () => await ConnectToSocialFeed());
                    }

                    // Admins never get a chat connection from this method, even when they have a
                    // confirmation number.
                    if (_chatHub != null && Model.Chat.IsMenuItem && !_chatHub.IsInitialized && !Model.IsAdmin)
                    {
                        LoadChatHistory();

                        _chatHub.Init();
                        RegisterForChatNotifications();

                        Task.Run(async () => await ConnectToChat());
                    }
                }
            }
            catch (Exception e)
            {
                App.ReportError(e, false, "EventViewModel.ConnectToSignalR()", "(UNEXPECTED EXCEPTION)");
            }
        }

        /// <summary>
        /// Repeats the caller's identity check and connects only a hub that is initialized and not
        /// yet connected, so an extra call while connected does nothing.
        /// </summary>
        public async Task ConnectToSocialFeed()
        {
            if (!string.IsNullOrWhiteSpace(ConfirmationNumber) || Model.IsAdmin)
            {
                if (_socialHub != null && _socialHub.IsInitialized && !_socialHub.IsConnected)
                {
                    await _socialHub.ConnectAsync();
                }
            }
        }

        /// <summary>
        /// Same pattern as ConnectToSocialFeed, but a confirmation number is required, with no
        /// admin exception.
        /// </summary>
        public async Task ConnectToChat()
        {
            if (!string.IsNullOrWhiteSpace(ConfirmationNumber))
            {
                if (_chatHub != null && _chatHub.IsInitialized && !_chatHub.IsConnected)
                {
                    await _chatHub.ConnectAsync();
                }
            }
        }

        /// <summary>
        /// Handlers are removed before the disconnect starts, so messages that arrive while
        /// disconnecting are not stored or shown. Each hub drops its connection at once, so a later
        /// ConnectToSignalR will Init and register it again.
        /// </summary>
        public void DisconnectFromSignalR()
        {
            try
            {
                if (_socialHub != null && _socialHub.IsInitialized)
                {
                    UnregisterFromSocialFeedNotifications();
                    // The returned task is discarded, so this method returns before the disconnect
                    // finishes.
                    _ = _socialHub.DisconnectAsync();
                }

                if (_chatHub != null && _chatHub.IsInitialized)
                {
                    UnregisterFromChatNotifications();
                    _ = _chatHub.DisconnectAsync();
                }
            }
            catch (Exception e)
            {
                App.ReportError(e, false, "EventViewModel.DisconnectFromSignalR()", "(UNEXPECTED EXCEPTION)");
            }
        }

        /// <summary>
        /// Resets only the chat hub's user-list flag; no history or model data is cleared here.
        /// </summary>
        public void ClearSignalRData()
        {
            if (_chatHub != null)
            {
                _chatHub.IsIncludeInUserList = false;
            }
        }

        /// <summary>
        /// ConnectToSignalR calls this only while the hub is not yet initialized, which keeps that
        /// path from adding the handler twice.
        /// </summary>
        private void RegisterForSocialFeedNotifications()
        {
            if (_socialHub != null && Model.SocialFeed.IsMenuItem)
            {
                _socialHub.OnUpdatePost += SocialHub_OnUpdatePost;
            }
        }

        /// <summary>
        /// The constructor also calls this on the previous Current; private members are reachable
        /// across instances of the same class.
        /// </summary>
        private void UnregisterFromSocialFeedNotifications()
        {
            if (_socialHub != null && Model.SocialFeed.IsMenuItem)
            {
                _socialHub.OnUpdatePost -= SocialHub_OnUpdatePost;
            }
        }

        private void RegisterForChatNotifications()
        {
            if (_chatHub != null && Model.Chat.IsMenuItem)
            {
                _chatHub.OnNewMessage += ChatHub_OnNewChatMessage;
            }
        }

        private void UnregisterFromChatNotifications()
        {
            if (_chatHub != null && Model.Chat.IsMenuItem)
            {
                _chatHub.OnNewMessage -= ChatHub_OnNewChatMessage;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Takes the first character of each non-blank name and keeps its case. Example: 'ann' and
        /// 'Lee' give 'aL', a blank first name with 'Lee' gives 'L', and two blank names give an
        /// empty string.
        /// </summary>
        public static string CreateProfileId(string firstName, string lastName)
        {
            string initials = string.Empty;

            if (!string.IsNullOrWhiteSpace(firstName) && firstName.Length > 0)
            {
                initials += firstName[0].ToString();
            }

            if (!string.IsNullOrWhiteSpace(lastName) && lastName.Length > 0)
            {
                initials += lastName[0].ToString();
            }

            return initials;
        }

        /// <summary>
        /// Builds upper-case initials from the first character of the string and of its second
        /// space-separated word. Example: 'mary ann smith' gives 'MA' and 'Bob' gives 'B'.
        /// Exceptions are swallowed and the initials built so far are returned. A null name gives
        /// an empty string. 'Mary  Ann' with two spaces splits into 'Mary', '' and 'Ann', so
        /// indexing the empty second word throws and 'M' is returned.
        /// </summary>
        public static string CreateProfileId(string profileName)
        {
            string initials = string.Empty;

            try
            {
                if (profileName.Length > 0)
                {
                    initials = profileName[0].ToString().ToUpperInvariant();

                    string[] names = profileName.Split(' ');

                    if (names.Length > 1)
                    {
                        initials += names[1][0].ToString().ToUpperInvariant();
                    }
                }
            }
            catch { }

            return initials;
        }

        #endregion

        #region SignalR Event Handlers

        /// <summary>
        /// Raised after each hub update has been merged and saved, so subscribers read the updated
        /// history.
        /// </summary>
        public event EventHandler<UpdatePostEventArgs> OnUpdatePost;

        /// <summary>
        /// Merges one post update from the social hub into the saved feed history. An unseen post
        /// is appended unless it is deleted. A known post whose UpdateId changed is replaced in
        /// place, or removed when deleted. A known post with the same UpdateId leaves the list
        /// unchanged, but the history is still stamped, saved and re-raised.
        /// </summary>
        private async void SocialHub_OnUpdatePost(object sender, UpdatePostEventArgs e)
        {
            bool isMyPost = false;

            try
            {
                if (e?.Post == null || Model.SocialFeed == null)
                {
                    return;
                }

                SocialPostModel existingPost = Model.SocialFeed.History.Items.Where(p => p.Id == e.Post.Id).FirstOrDefault();

                if (existingPost == null)
                {
                    if (!e.Post.IsDeleted)
                    {
                        Model.SocialFeed.History.Items.Add(e.Post);
                    }
                }
                else if (existingPost.UpdateId != e.Post.UpdateId)
                {
                    // The index is taken before removal so the replacement keeps the post's place
                    // in the feed.
                    int index = Model.SocialFeed.History.Items.IndexOf(existingPost);
                    Model.SocialFeed.History.Items.Remove(existingPost);

                    if (!e.Post.IsDeleted)
                    {
                        Model.SocialFeed.History.Items.Insert(index, e.Post);

                        // Pop-ups are considered only for replaced posts that belong to this user;
                        // new posts and deletions never set this flag.
                        if (e.Post.UserId == this.ConfirmationNumber)
                        {
                            isMyPost = true;
                        }
                    }
                }

                // Every valid update stamps the history, including updates that change nothing,
                // and LastSocialFeedUpdateTime reads this stamp.
                Model.SocialFeed.History.LastUpdateTime = DateTime.UtcNow;

                // The whole history is written to the feed's history file on each update.
                _localStorage.SaveObject<SocialFeedStorageModel>(Model.SocialFeed.HistoryFileName, Model.SocialFeed.History);

                OnUpdatePost?.Invoke(this, new UpdatePostEventArgs(e.Post));

                // existingPost cannot be null inside this branch, because isMyPost is set only
                // where an existing post was found.
                if (!SuppressSocialFeedNotifications && Model.IsDataUpdateComplete)
                {
                    if (isMyPost)
                    {
                        INotificationResult notificationResult = null;

                        if (e.Post?.Likes != null)
                        {
                            // You can only add/remove one like/comment at a time, so if there are more entries in this list, you know it
                            // was updated from orher users and not what you just posted.
                            if ((existingPost.Likes == null ? e.Post.Likes.Count() : e.Post.Likes.Count() - existingPost.Likes.Count()) > 0)
                            {
                                // You should only need to get the first entry.  Again, you cannot currently add two likes at the same time.
                                string postLikeConfirmationNumber = e.Post.Likes[0];

                                // When an old list exists, the set difference finds the added
                                // like. Example: old likes [A, B] and new likes [A, B, C] give a
                                // count difference of 1, and Except picks C.
                                if (existingPost.Likes != null)
                                {
                                    postLikeConfirmationNumber = e.Post.Likes.Except(existingPost.Likes).FirstOrDefault();
                                }

                                // A like by this user ends the whole handler, so the comment check
                                // below is skipped for that update.
                                if (postLikeConfirmationNumber != null && postLikeConfirmationNumber == ConfirmationNumber)
                                {
                                    return;
                                }

                                string title = Localizer.GetLocalizedString(Model.SocialFeed.PageName);
                                string description = Localizer.PopupSocialFeedPostLiked;

                                if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(description))
                                {
                                    //  Social feed can send multiple Like/Comment messages rapid succession
                                    //  (including from this user).  When the app starts up, it reads all of
                                    //  the to-be-displayed historical messages from the queue at once.
                                    //  To keep from rapidly displaying multiple notifications on startup,
                                    //  ignore all notifications at startup.
                                    if (NotificationStartupDelayComplete || !NewSocialPostLikeShown)
                                    {
                                        // The flag is set before the pop-up is awaited, so a
                                        // second update arriving during the startup window already
                                        // finds it set.
                                        NewSocialPostLikeShown = true;

                                        notificationResult = await ToastNotificator.Notify(new NotificationOptions
                                        {
                                            Title = title,
                                            Description = description,
                                            IsClickable = true
                                        });
                                    }
                                }
                            }
                        }

                        if (e.Post.Comments != null)
                        {
                            // You can only add/remove one like/comment at a time, so if there are more entries in this list, you know it
                            // was updated from orher users and not what you just posted.
                            if ((existingPost.Comments == null ? e.Post.Comments.Count() : e.Post.Comments.Count() - existingPost.Comments.Count()) > 0)
                            {
                                // You should only need to get the first entry.  Again, you cannot currently add two comments at the same time.
                                SocialPostCommentModel newComment = e.Post.Comments[0];

                                // Comments are compared by Id: the first comment whose Id is not
                                // among the old ones is taken as the new one.
                                IEnumerable<string> oldComments = existingPost.Comments?.Select(p => p.Id);
                                if (oldComments != null)
                                {
                                    newComment = e.Post.Comments.Where(p => !oldComments.Contains(p.Id)).FirstOrDefault();
                                }

                                // As with likes, a comment by this user ends the handler without a
                                // pop-up.
                                if (newComment != null && newComment.ConfirmationNumber == ConfirmationNumber)
                                {
                                    return;
                                }

                                string title = Localizer.GetLocalizedString(Model.SocialFeed.PageName);
                                string description = Localizer.PopupSocialFeedPostCommented;

                                if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(description))
                                {
                                    //  Social feed can send multiple Like/Comment messages rapid succession
                                    //  (including from this user).  When the app starts up, it reads all of
                                    //  the to-be-displayed historical messages from the queue at once.
                                    //  To keep from rapidly displaying multiple notifications on startup,
                                    //  ignore all notifications at startup.
                                    if (NotificationStartupDelayComplete || !NewSocialPostCommentShown)
                                    {
                                        // Set before awaiting, for the same reason as the like
                                        // flag above.
                                        NewSocialPostCommentShown = true;

                                        notificationResult = await ToastNotificator.Notify(new NotificationOptions
                                        {
                                            Title = title,
                                            Description = description,
                                            IsClickable = true
                                        });
                                    }
                                }
                            }
                        }

                        // notificationResult holds the last pop-up shown; if both like and comment
                        // pop-ups appear, only a click on the comment one opens the feed.
                        if (notificationResult != null && notificationResult.Action == NotificationAction.Clicked)
                        {
                            // Navigation is posted to the main thread, since the handler may
                            // resume on a non-UI thread after the awaited pop-up.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await EventMenuViewModel.Current.NavigateToMenuItem<SocialFeedViewModel>(
                                    Model.SocialFeed.PageType.ToString(),
                                    model: Model.SocialFeed);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "EventViewModel.SocialHub_OnUpdatePost()", "(UNEXPECTED EXCEPTION)");
            }
        }

        public event EventHandler<ChatEventArgs> OnNewChatMessage;

        /// <summary>
        /// Stores one incoming chat message, acknowledges it to the hub, re-raises it and may show
        /// a pop-up.
        /// </summary>
        private async void ChatHub_OnNewChatMessage(object sender, ChatEventArgs e)
        {
            // Messages sent by this user are marked read before they are stored.
            if (e.Message.SenderId == Model.ConfirmationNumber)
            {
                e.Message.IsMessageRead = true;
            }

            // Conversations are keyed by the message's chat id; the first message of an unknown
            // chat creates its entry.
            ChatDetailModel chatDetails = Model.Chat.History.Items.Where(p => p.ChatId == e.Message.GetChatId()).FirstOrDefault();

            if (chatDetails == null)
            {
                chatDetails = new ChatDetailModel()
                {
                    ChatId = e.Message.GetChatId()
                };

                // Participants are resolved against Model.Chat.Users. Ids with no match are
                // dropped, except this user's own id, which is filled in from the user profile.
                foreach (string participantId in e.Message.ParticipantIds)
                {
                    ChatUserModel user = Model.Chat.Users.Where(p => p.ConfirmationNumber == participantId).FirstOrDefault();

                    if (user != null)
                    {
                        chatDetails.Participants.Add(user);
                    }
                    else
                    {
                        if (participantId == ConfirmationNumber)
                        {
                            // It appears users are only put into the ChatUserModel instances once
                            // they have contributed a message to the cahnnel, but the server does
                            // not add you to the participant list until AFTER your first message
                            // has been received, so there will be an extra entry with your
                            // confirmation number that otherwise cannot be resolved to any data.

                            chatDetails.Participants.Add(new ChatUserModel()
                            {
                                ConfirmationNumber = ConfirmationNumber,
                                FirstName = Model.UserProfile.FirstName,
                                LastName = Model.UserProfile.LastName,
                                Title = Model.UserProfile.Title,
                                CompanyName = Model.UserProfile.CompanyName,
                                RegistrationType = Model.UserProfile.RegistrationType
                            });
                        }
                    }
                }

                Model.Chat.History.Items.Add(chatDetails);
            }

            // This allows ChatDetailViewModel to access Model.Chat.Users
            chatDetails.Parent = Model.Chat;

            // A message already in the conversation, matched by MessageId, is dropped before
            // saving and acknowledging, so a redelivered message does nothing further.
            if (chatDetails.Messages.Any(p=>p.MessageId == e.Message.MessageId))
            {
                return;
            }

            chatDetails.Messages.Add(e.Message);

            // History is saved before the hub is acknowledged, so an acknowledged message is
            // already stored.
            _localStorage.SaveObject<ChatStorageModel>(Model.Chat.HistoryFileName, Model.Chat.History);

            await _chatHub.AckMessage(Current.ConfirmationNumber, "LorviTix", e.Message.MessageId);

            OnNewChatMessage?.Invoke(this, e);

            // Pop-ups are skipped for the suppressed chat, for this user's own messages and until
            // the model's data update is complete. By this point the message has already been
            // stored and re-raised.
            if (SuppressNotificationsForChatId != chatDetails.ChatId)
            {
                if (e.Message.SenderId != this.Model.UserProfile.ConfirmationNumber && Model.IsDataUpdateComplete)
                {
                    // After the startup window, each message gets its own pop-up titled with the
                    // sender's name.
                    if (NotificationStartupDelayComplete)
                    {
                        ChatUserModel chatUser = Model.Chat.Users.Where(p => p.ConfirmationNumber == e.Message.SenderId).FirstOrDefault();

                        string title = chatUser?.FirstName + " " + chatUser?.LastName;
                        // An unknown sender yields a single space, the two null names joined by '
                        // '. That counts as blank and ends the handler without a pop-up.
                        if (string.IsNullOrWhiteSpace(title))
                        {
                            return;
                        }

                        string description = e.Message.MessageText;

                        if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(description))
                        {
                            var notificationResult = await ToastNotificator.Notify(new NotificationOptions
                            {
                                Title = title,
                                Description = description,
                                IsClickable = true
                            });

                            if (notificationResult.Action == NotificationAction.Clicked)
                            {
                                // Set before navigating, so it already holds the clicked
                                // conversation when the chat page is opened.
                                ActiveChat = chatDetails;

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await EventMenuViewModel.Current.NavigateToMenuItem<ChatViewModel>(
                                        Model.Chat.PageType.ToString(),
                                        model: Model.Chat);
                                });
                            }
                        }
                    }
                    //  Chat can send multiple Like/Comment messages rapid succession
                    //  (including from this user).  When the app starts up, it reads all of
                    //  the to-be-displayed historical messages from the queue at once.
                    //  To keep from rapidly displaying multiple notifications on startup,
                    //  ignore all notifications at startup.
                    else if (!NewChatMessagesShown)
                    {
                        // During the startup window only one generic pop-up is shown. Its result
                        // is not read, so a click on it triggers no navigation here.
                        NewChatMessagesShown = true;

                        string title = Localizer.GetLocalizedString(Model.Chat.PageName);
                        string description = Localizer.PopupChatNewMessages;

                        if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(description))
                        {
                            await ToastNotificator.Notify(new NotificationOptions
                            {
                                Title = title,
                                Description = description,
                                IsClickable = true
                            });
                        }
                    }
                }
            }
        }
        #endregion

        #region User List

        /// <summary>
        /// Rebuilds the lookup on each call. Sources are added in order: own profile, attendees,
        /// exhibitors, speakers, then sponsors. The first entry for a confirmation number wins.
        /// Example: an attendee and a sponsor both numbered 123 leave the attendee entry.
        /// </summary>
        private void UpdateUserList()
        {
            _userList = new Dictionary<string, IProfilePageModelBase>();

            if (!string.IsNullOrWhiteSpace(Model?.UserProfile?.ConfirmationNumber) &&
                !_userList.ContainsKey(Model.UserProfile.ConfirmationNumber))
            {
                _userList.Add(Model.UserProfile.ConfirmationNumber, Model.UserProfile);
            }

            foreach (AttendeeDetailModel attendee in Model.Attendees.Items)
            {
                if (!_userList.ContainsKey(attendee.ConfirmationNumber))
                {
                    _userList.Add(attendee.ConfirmationNumber, attendee);
                }
            }

            foreach (ExhibitorDetailModel exhibitor in Model.Exhibitors.Items)
            {
                if (!_userList.ContainsKey(exhibitor.ConfirmationNumber))
                {
                    _userList.Add(exhibitor.ConfirmationNumber, exhibitor);
                }
            }

            foreach (SpeakerDetailModel speaker in Model.Speakers.Items)
            {
                // Speakers with a blank confirmation number are left out of the lookup.
                if (!string.IsNullOrWhiteSpace(speaker.ConfirmationNumber) &&
                    !_userList.ContainsKey(speaker.ConfirmationNumber))
                {
                    _userList.Add(speaker.ConfirmationNumber, speaker);
                }
            }

            foreach (SponsorDetailModel sponsor in Model.Sponsors.Items)
            {
                if (!_userList.ContainsKey(sponsor.ConfirmationNumber))
                {
                    _userList.Add(sponsor.ConfirmationNumber, sponsor);
                }
            }
        }

        /// <param name="confirmationNumber"></param>
        /// <returns></returns>
        public IProfilePageModelBase GetProfile(string confirmationNumber)
        {
            // Relies on _userList, which UpdateUserList builds during UpdateEventViewModelData. An
            // unknown confirmation number returns null.
            if (_userList.TryGetValue(confirmationNumber, out IProfilePageModelBase profile))
            {
                return profile;
            }

            return null;
        }

        #endregion
    }
}
