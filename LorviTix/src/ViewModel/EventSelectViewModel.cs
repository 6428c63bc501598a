/*
 * Lets the user pick an event by code and checks it before login. Init restores the last code and
 * the server URL from local storage, and ViewIsAppearing starts a background language load. IsBusy
 * and IsLanguageLoadFailure together decide IsEventFindEnabled. FindEventAsync saves the code and
 * looks up the app user for it. It then loads the event's pre-login data, checks the access
 * window, loads login data, restores any saved credentials and pushes the login page. Every server
 * call reads _appSettings.ServerUrl, which Init sets, so Init must run before the view appears or
 * a search starts.
 */
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Start screen: loads app languages, takes an event code, checks the access window and hands
    /// over to the event login.
    /// </summary>
    public class EventSelectViewModel : PageViewModelBase<EventSelectModel>, IBusyIndicatorViewModel
    {
        /// <summary>
        /// Fallback screen texts for when the localizer has no value. The language-load texts are
        /// fixed English because they appear exactly when localized text may not exist yet.
        /// </summary>
        private const string DEFAULT_MESSAGE_TEXT = "Please Enter the Event Code";
        private const string DEFAULT_BUTTON_TEXT = "Find Event";
        private const string DEFAULT_VERSION_TEXT = "Version";
        private const string LOADING_LANGUAGES_TEXT = "Loading Application Languages...";
        private const string INITIAL_LANGUAGE_LOAD_FAILED_MESSAGE = "Unable to load application languages from server at this time.  English will be used until other languages are able to be downloaded.";
        private const string LANGUAGE_LOAD_FAIL_TITLE = "Language Load Error";
        private const string LANGUAGE_LOAD_FAIL_MESSAGE = "Unable to load application languages from server.  These are required prior to logging into an event.  Please check data connection and try again.";
        private const string LANGUAGE_LOAD_FAIL_CANCEL = "OK";

        private IMobileApi _mobileApi;
        private IModelDataUpdater _modelDataUpdater;
        private ILocalStorage _localStorage;
        private IEventManager _eventManager;
        private INotificationSegmentation _notificationSegmentation;
        /// <summary>
        /// The ServerUrl here is read by every language and event request on this screen.
        /// OpenAppSettings hands this same instance to the settings page.
        /// </summary>
        private AppSettingsModel _appSettings;
        private bool _isBusy;
        private string _busyMessage;
        /// <summary>
        /// Guards FindEventAsync against overlapping runs. It is separate from _isBusy, which only
        /// covers the initial language load and also disables the button.
        /// </summary>
        private bool _isFindingEvent;
        private bool _isLanguageLoadFailure;
        private ICommand _eventSelectCommand;
        private ICommand _appSettingsCommand;
        private ICommand _okCommand;

        public EventSelectViewModel(IMobileApi mobileApi, IModelDataUpdater modelDataUpdater, ILocalStorage localStorage, IEventManager eventManager, INotificationSegmentation notificationSegmentation)
        {
            _mobileApi = mobileApi;
            _localStorage = localStorage;
            _modelDataUpdater = modelDataUpdater;
            _eventManager = eventManager;
            _notificationSegmentation = notificationSegmentation;
            // Event text uses the app-wide localizer until an event supplies its own.
            EventViewModel.Current.EventLocalizer = Localizer.Instance;
        }

        /// <summary>
        /// The start screen shows no navigation bar.
        /// </summary>
        public override bool ShowNavigationBar
        {
            get { return false; }
        }

        /// <summary>
        /// Load Data
        /// </summary>
        public override void Init(object initData)
        {
            // The base receives initData, but Model is replaced right after, so initData never
            // becomes this screen's model.
            base.Init(initData);
            // Restores the selection saved by FindEventAsync, so the previously entered code
            // reappears. With nothing stored, an empty model is used.
            Model = _localStorage.LoadObject<EventSelectModel>("CurrentEventSelect");
            if (Model == null)
                Model = new EventSelectModel();

            // Stored settings are read only while the settings page is enabled. With it disabled,
            // any saved server URL is ignored.
            if (App.AppConfig.EnableAppSettingsPage)
            {
                _appSettings = _localStorage.LoadObject<AppSettingsModel>("AppSettings");
            }
            // Falls back to the configured default server when the settings page is off or no
            // stored server URL exists.
            if (_appSettings?.ServerUrl == null)
            {
                _appSettings = new AppSettingsModel();
                _appSettings.ServerUrl = App.AppConfig.DefaultServerUrl;
            }
            // The null-conditional call allows the segmentation service to be absent; otherwise
            // segmentation is cleared on each Init.
            _notificationSegmentation?.ClearSegmentation();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Reset on every visit, so a failure from an earlier visit no longer blocks search
            // unless the new load fails again.
            IsLanguageLoadFailure = false;
            // The first load blocks event search while it runs; later visits only refresh
            // languages in the background.
            if (!Localizer.IsAppLanguagesLoaded)
            {
                // Not awaited. The load runs on a thread-pool thread and catches its own
                // exceptions, so the property changes it raises come from that thread.
                Task.Run(() => LoadInitialAppLanguages());
            }
            else
            {
                // The boolean result is discarded and no screen texts are re-raised here.
                Task.Run(async () => await Localizer.UpdateAppLanguages(_mobileApi, _appSettings.ServerUrl));
            }
        }

        public string ScreenMessageEventSelect
        {
            // Null, empty or whitespace-only localized text counts as missing, so the English
            // default is shown.
            get { return string.IsNullOrWhiteSpace(Localizer.ScreenMessageEventSelect) ? DEFAULT_MESSAGE_TEXT : Localizer.ScreenMessageEventSelect; }
        }

        public string ButtonLabelEventSelect
        {
            get { return string.IsNullOrWhiteSpace(Localizer.ButtonLabelEventSelect) ? DEFAULT_BUTTON_TEXT : Localizer.ButtonLabelEventSelect; }
        }

        public string VersionNumber
        {
            // The shown version is fixed in code and must match the value saved under
            // AppDataVersion.
            get { return (string.IsNullOrWhiteSpace(Localizer.ScreenLabelVersionNumber) ? DEFAULT_VERSION_TEXT : Localizer.ScreenLabelVersionNumber) + " 3.32"; }
        }

        public string InitialLanguageLoadFailed
        {
            get { return INITIAL_LANGUAGE_LOAD_FAILED_MESSAGE; }
        }

        /// <summary>
        /// Lets the view hide the lower logo when the app configuration supplies none.
        /// </summary>
        public bool HasLowerLogo
        {
            get { return LowerLogo != null; }
        }

        public Color ForegroundColor
        {
            get { return App.AppConfig.ForegroundColor; }
        }

        public Color PageBackgroundColor
        {
            get { return App.AppConfig.PageBackgroundColor; }
        }

        public Color BoxBackgroundColor
        {
            get { return App.AppConfig.BoxBackgroundColor; }
        }

        public Color DataEntryBackgroundColor
        {
            // Entry fields use fixed white and dark grey, not the configured colours.
            get { return Xamarin.Forms.Color.FromHex("#FFFFFF"); }
        }

        public Color DataEntryTextColor
        {
            get { return Xamarin.Forms.Color.FromHex("#333333"); }
        }

        public ImageSource AppLogo
        {
            get { return App.AppConfig.AppLogo; }
        }

        public bool EnableAppSettingsPage
        {
            get { return App.AppConfig.EnableAppSettingsPage; }
        }

        public ImageSource LowerLogo
        {
            get { return App.AppConfig.LowerLogo; }
        }

        public string EventCode
        {
            // Returns null when no code is stored. Upper-casing on read also shows codes that were
            // stored in lower case as upper case.
            get { return Model.EventCode?.ToUpperInvariant(); }
            set
            {
                // Compared against the upper-cased code, so a change in letter case alone does not
                // count as a change.
                if (string.Equals(EventCode, value, StringComparison.Ordinal))
                    return;
                // Codes are stored upper-cased and trimmed, so " abc " and "ABC" find the same
                // event.
                Model.EventCode = value?.ToUpperInvariant().Trim();
                RaisePropertyChanged(nameof(EventCode));
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            // IsEventFindEnabled is computed from this flag, so it is raised here as well.
            set
            {
                if (_isBusy == value)
                    return;
                _isBusy = value;
                RaisePropertyChanged(nameof(IsEventFindEnabled));
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                // Ordinal comparison: setting the same text again raises no notification.
                if (string.Equals(_busyMessage, value, StringComparison.Ordinal))
                    return;
                _busyMessage = value;
                RaisePropertyChanged(nameof(BusyMessage));
            }
        }

        public bool IsFindingEvent
        {
            get { return _isFindingEvent; }
            set
            {
                if (_isFindingEvent == value)
                    return;
                _isFindingEvent = value;
                RaisePropertyChanged(nameof(IsFindingEvent));
            }
        }

        public bool IsLanguageLoadFailure
        {
            get { return _isLanguageLoadFailure; }
            set
            {
                if (_isLanguageLoadFailure == value)
                    return;
                _isLanguageLoadFailure = value;
                RaisePropertyChanged(nameof(IsEventFindEnabled));
                RaisePropertyChanged(nameof(IsLanguageLoadFailure));
            }
        }

        /// <summary>
        /// Example: not busy but a language failure gives false; neither gives true. IsFindingEvent
        /// is not part of it, so the button stays enabled during a search and FindEventAsync drops
        /// extra presses itself.
        /// </summary>
        public bool IsEventFindEnabled
        {
            get { return !IsBusy && !IsLanguageLoadFailure; }
        }

        public ICommand EventSelectCommand
        {
            // The command is created once and reused. Its async lambda means Execute returns
            // before the search finishes.
            get { return _eventSelectCommand ?? (_eventSelectCommand = new Command(async () => { await FindEventAsync(); })); }
        }

        public ICommand AppSettingsCommand
        {
            get { return _appSettingsCommand ?? (_appSettingsCommand = new Command(async () => { await OpenAppSettings(); })); }
        }

        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new Command(() => { ExecuteOk(); })); }
        }

        private async Task LoadInitialAppLanguages()
        {
            try
            {
                // The message is set before IsBusy so the indicator appears with its text already
                // in place.
                BusyMessage = LOADING_LANGUAGES_TEXT;
                IsBusy = true;
                RaisePropertyChanged(nameof(IsEventFindEnabled));
                // On success the three localized labels are re-raised so the bound text switches
                // from the English defaults.
                if (await Localizer.UpdateAppLanguages(_mobileApi, _appSettings.ServerUrl))
                {
                    RaisePropertyChanged(nameof(ScreenMessageEventSelect));
                    RaisePropertyChanged(nameof(ButtonLabelEventSelect));
                    RaisePropertyChanged(nameof(VersionNumber));
                }
                else
                {
                    // A failed load only blocks search when the device culture is not English,
                    // since English text is built in. This reads the first two characters of the
                    // culture name.
                    if (!Localizer.CurrentCulture.ToString().Substring(0, 2).Contains("en"))
                        IsLanguageLoadFailure = true;
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown. IsLanguageLoadFailure keeps its value,
                // so an exception here does not block search.
                App.ReportError(ex, false, "EventSelectViewModel.LoadInitialAppLanguages()", "");
            }
            finally
            {
                // Runs on success, failure and exception alike, so the busy overlay never stays
                // up.
                IsBusy = false;
                RaisePropertyChanged(nameof(IsEventFindEnabled));
            }
        }

        private async Task FindEventAsync()
        {
            // Ignores presses while languages load or a search is running.
            if (IsBusy || IsFindingEvent)
                return;
            try
            {
                // Covers a first load that failed or has not finished. If the retry fails, an
                // alert is shown and the search ends, and finally clears IsFindingEvent.
                if (!Localizer.IsAppLanguagesLoaded)
                {
                    // Set before the language retry so a second press during the retry is ignored.
                    IsFindingEvent = true;
                    if (!await Localizer.UpdateAppLanguages(_mobileApi, _appSettings.ServerUrl))
                    {
                        await DialogService.DisplayAlert(LANGUAGE_LOAD_FAIL_TITLE, LANGUAGE_LOAD_FAIL_MESSAGE, LANGUAGE_LOAD_FAIL_CANCEL);
                        return;
                    }
                }
                if (string.IsNullOrWhiteSpace(EventCode))
                {
                    await DialogService.DisplayAlert(Localizer.PopupNoEventCodeTitle, Localizer.PopupNoEventCodeMessage, Localizer.ButtonLabelOk);
                    return;
                }
                // Set again for the path where languages were already loaded and the block above
                // was skipped.
                IsFindingEvent = true;
                // Stored before the network call so the entered code survives a failed or
                // interrupted search.
                _localStorage.SaveObject<string>("AppDataVersion", "3.32");
                // Saved under the same key Init loads from, so the code is restored on the next
                // start.
                _localStorage.SaveObject<EventSelectModel>("CurrentEventSelect", Model);
                // The app-wide event code is set before the lookup. The app-wide EventId is set
                // only once a user is found.
                App.EventCode = Model.EventCode;
                // A null result falls through to the find-fail alert at the end of the try block.
                var appUser = await _mobileApi.GetAppUser(_appSettings.ServerUrl, Model.EventCode);
                if (appUser != null)
                {
                    Model.EventId = appUser.EventID;
                    App.EventId = appUser.EventID;
                    var eventModel = new EventModel();
                    // Data of any previous event is cleared before the new event is loaded into a
                    // fresh model.
                    _eventManager.ClearEventData();
                    eventModel.EventId = Model.EventId;
                    eventModel.EventCode = Model.EventCode;
                    // The credentials returned for the code go into this event's ApiSettings
                    // together with the current server URL before the first update reads them.
                    eventModel.ApiSettings.Username = appUser.UserName;
                    eventModel.ApiSettings.Password = appUser.Password;
                    eventModel.ApiSettings.ServerUrl = _appSettings.ServerUrl;
                    // Loads what the event shows before login: its settings, menu and branding.
                    if (await _modelDataUpdater.UpdateModelData(eventModel, fullDataRefresh: true, throwDataConnectionExceptions: true, preLoginDataOnly: true))
                    {
                        // Example: with AllowAccessOn at 09:00 and DenyAccessOn at 18:00, 08:59
                        // shows the not-yet-open alert, 18:00 shows the closed alert, and 12:00
                        // continues to login.
                        var eventNow = eventModel.EventTimeNow;
                        // Same window rule as the menu: before AllowAccessOn the event is not open
                        // yet, from DenyAccessOn on it is closed.
                        if (eventNow < eventModel.Settings.AllowAccessOn)
                        {
                            await DialogService.DisplayAlert(Localizer.PopupEventNotYetOpenTitle, Localizer.PopupEventNotYetOpenMessage, Localizer.ButtonLabelOk);
                            return;
                        }
                        if (eventNow >= eventModel.Settings.DenyAccessOn)
                        {
                            await DialogService.DisplayAlert(Localizer.PopupEventSelectClosedTitle, Localizer.PopupEventSelectClosedMessage, Localizer.ButtonLabelOk);
                            return;
                        }
                        // The login model gets its back-reference to the event before its own
                        // update, since that update receives only the login model.
                        eventModel.Login.Event = eventModel;
                        // The result is not checked; unless the update throws, the login page
                        // opens either way.
                        await _modelDataUpdater.UpdateModelData(eventModel.Login, fullDataRefresh: true, throwDataConnectionExceptions: true);
                        // Saved login values are reused only for the same event id they were
                        // stored with.
                        if (App.AppConfig.PersistLoginCredentials && _localStorage.LoadObject<int>("CurrentEventId") == Model.EventId)
                        {
                            var eventLogin = _localStorage.LoadObject<EventLoginModel>("CurrentEventLogin");
                            eventModel.Login.Credential1 = eventLogin.Credential1;
                            eventModel.Login.Credential2 = eventLogin.Credential2;
                            eventModel.Login.AdminUsername = eventLogin.AdminUsername;
                        }
                        // The login page works on eventModel.Login, and the return skips the
                        // find-fail alert.
                        await CoreMethods.PushPageModel<EventLoginViewModel>(eventModel.Login);
                        return;
                    }
                }
                // Reached when no app user is found for the code or the event data fails to load.
                await DialogService.DisplayAlert(Localizer.PopupEventSelectFindFailTitle, Localizer.PopupEventSelectFindFailMessage, Localizer.ButtonLabelOk);
            }
            catch (OperationCanceledException)
            {
                // TaskCanceledException derives from OperationCanceledException, so HttpClient
                // timeouts land here as the timeout alert. This catch must stay before the general
                // Exception catch.
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                // A request that cannot reach the server shows the no-connection alert instead of
                // being reported as an error.
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                // Any other exception is reported with the entered code, and no alert is shown to
                // the user.
                App.ReportError(ex, false, "EventSelectViewModel.FindEventAsync()", "(UNEXPECTED EXCEPTION) Event Code: " + EventCode);
            }
            finally
            {
                // Cleared on every exit path, including early returns after alerts.
                IsFindingEvent = false;
            }
        }

        private async Task OpenAppSettings()
        {
            // The settings page receives the same object used for server calls on this screen.
            await CoreMethods.PushPageModel<AppSettingsViewModel>(_appSettings);
        }

        /// <summary>
        /// Dismisses the language failure notice, which re-enables event search.
        /// </summary>
        private void ExecuteOk()
        {
            // Clearing the flag lets IsEventFindEnabled become true again as long as no load is
            // busy.
            IsLanguageLoadFailure = false;
            RaisePropertyChanged(nameof(IsEventFindEnabled));
        }
    }
}
