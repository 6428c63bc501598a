/*
 * Signs an attendee in to an event using up to two credentials whose meaning depends on the
 * event's LoginConfiguration. On success it fills the user profile, prepares the event and moves
 * to the data update page. Init hands the login model's event to the event manager, and the Show
 * properties tell the view which fields to offer. ForgotLoginCommand and AdminLoginCommand push
 * the other login pages with the same model. ExecuteLoginAsync persists part of the model, calls
 * the login API, logs the login and works out the registration category. It then saves the event,
 * sets notification segments and connects SignalR before navigating.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using System.Windows.Input;
using FreshMvvm;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;

namespace LorviTix.ViewModel
{
    public class EventLoginViewModel : PageViewModelBase<EventLoginModel>, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        private ILocalStorage _localStorage;
        private IEventManager _eventManager;
        private bool _isBusy;
        private string _busyMessage;
        private ICommand _loginCommand;
        private ICommand _forgotLoginCommand;
        private ICommand _adminLoginCommand;
        private INotificationSegmentation _notificationSegmentation;


        public EventLoginViewModel(IMobileApi mobileApi, ILocalStorage localStorage, IEventManager eventManager,
            INotificationSegmentation notificationSegmentation)
        {
            _mobileApi = mobileApi;
            _localStorage = localStorage;
            _eventManager = eventManager;
            _notificationSegmentation = notificationSegmentation;
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Passes the login model's event to the event manager; Event below and the pushed
            // forgot-login page read it back from there.
            _eventManager.InitializeEventData(Model.Event);
        }

        public override string PageName => Localizer.PageNameEventLogin;

        public EventViewModel Event => _eventManager.Event;

        //*****************************************
        // BUSINESS PROPERTIES
        //*****************************************

        public string Credential1
        {
            // When a confirmation number is used, the value is shown upper-cased, whatever case
            // the model holds.
            get => ShowConfirmationNumber ? Model?.Credential1?.ToUpperInvariant() : Model?.Credential1;
            set
            {
                // The comparison uses the upper-cased getter: entering "ab12" while "AB12" is
                // stored compares unequal, so "AB12" is stored and the change is raised, pushing
                // the upper-cased text back to the view.
                if (string.Equals(Credential1, value, StringComparison.Ordinal))
                    return;
                // With a confirmation number, " ab12 " becomes "AB12"; other configurations are
                // only trimmed, and that branch needs a non-null value.
                Model.Credential1 = ShowConfirmationNumber ? value?.ToUpperInvariant().Trim() : value.Trim();
                RaisePropertyChanged(nameof(Credential1));
            }
        }

        public string Credential2
        {
            get => Model?.Credential2;
            set
            {
                if (string.Equals(Credential2, value, StringComparison.Ordinal))
                    return;
                // Trimmed but never upper-cased, whatever the login configuration.
                Model.Credential2 = value.Trim();
                RaisePropertyChanged(nameof(Credential2));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;
                _isBusy = value;
                // ShowForgotLogin and ShowAdminLogin are computed from IsBusy, so they are
                // re-announced and their links hide during a login.
                RaisePropertyChanged(nameof(ShowForgotLogin));
                RaisePropertyChanged(nameof(ShowAdminLogin));
                RaisePropertyChanged();
            }
        }

        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                if (string.Equals(_busyMessage, value, StringComparison.Ordinal))
                    return;
                _busyMessage = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each link needs both its model flag and no login in progress.
        /// </summary>
        public bool ShowForgotLogin => Model.ShowForgotLogin && !IsBusy;
        public bool ShowAdminLogin => Model.ShowAdminLogin && !IsBusy;

        //
        // Show/Hidden Properties
        //

        public bool ShowConfirmationNumber => Model.LoginConfiguration == LoginConfiguration.ConfirmationNumber
                                              || Model.LoginConfiguration ==
                                              LoginConfiguration.ConfirmationNumberWithEmail
                                              || Model.LoginConfiguration ==
                                              LoginConfiguration.ConfirmationNumberWithLastName;

        /// <summary>
        /// The Show properties map each LoginConfiguration to the fields the view offers. For
        /// example, ConfirmationNumberWithLastName shows the confirmation number and last name,
        /// while UsernameAndPassword shows only username and password.
        /// </summary>
        public bool ShowEmail => Model.LoginConfiguration == LoginConfiguration.ConfirmationNumberWithEmail;

        public bool ShowEmployeeId => Model.LoginConfiguration == LoginConfiguration.EmployeeIdWithLastName;
        public bool ShowLastName => Model.LoginConfiguration == LoginConfiguration.ConfirmationNumberWithLastName ||
                                    Model.LoginConfiguration == LoginConfiguration.EmployeeIdWithLastName;

        public bool ShowUsername => Model.LoginConfiguration == LoginConfiguration.UsernameAndPassword;

        public bool ShowPassword => Model.LoginConfiguration == LoginConfiguration.UsernameAndPassword;

        //*****************************************
        // COMMANDS
        //*****************************************

        public ICommand LoginCommand => _loginCommand ??= new Command(async () => await ExecuteLoginAsync());
        /// <summary>
        /// Both links push their page with this same EventLoginModel, so the next page sees the
        /// same event and the values entered so far.
        /// </summary>
        public ICommand ForgotLoginCommand => _forgotLoginCommand ??= new Command(item => CoreMethods.PushPageModel<EventForgotLoginViewModel>(Model));
        public ICommand AdminLoginCommand => _adminLoginCommand ??= new Command(item => CoreMethods.PushPageModel<EventAdminLoginViewModel>(Model));

        //*****************************************
        // METHODS
        //*****************************************

        private async Task ExecuteLoginAsync()
        {
            // Drops repeated taps while a login is running, since the Command has no can-execute
            // check.
            if (IsBusy)
                return;

            //
            // Validate login credentials
            //
            if (String.IsNullOrWhiteSpace(Credential1))
            {
                // Only Credential1 is required; Credential2 may be empty when the API is called.
                await DialogService.DisplayAlert(Localizer.PopupEventLoginNoCredentialsTitle,
                    Localizer.PopupEventLoginNoCredentialsMessage, Localizer.ButtonLabelOk);
                return;
            }

            try
            {
                // Setting IsBusy first makes the guard above reject further taps and hides the
                // forgot and admin links.
                IsBusy = true;
                BusyMessage = $"{Localizer.ScreenUpdateEventLogin}...";

                //
                // Persist the credentials
                //
                if (App.AppConfig.PersistLoginCredentials)
                {
                    // Credential2 is saved for every configuration except UsernameAndPassword,
                    // where it is left null.
                    var credentials = new EventLoginModel
                    {
                        Credential1 = Model.Credential1,
                        Credential2 = Model.LoginConfiguration == LoginConfiguration.UsernameAndPassword ? null : Model.Credential2,
                        AdminUsername = Model.AdminUsername
                    };
                    // Shares the CurrentEventLogin key with EventAdminLoginViewModel, so whichever
                    // login runs last is the one stored.
                    _localStorage.SaveObject<EventLoginModel>("CurrentEventLogin", credentials);
                }

                //
                // Go get the registrant info
                //
                var registrantInfo = await _mobileApi.GetAppProfileLogin(Model.Event.ApiSettings,
                    Model.Event.EventId, Model.Credential1, Model.Credential2);

                // A null result means the credentials were not accepted and leads to the
                // login-failed dialog.
                if (registrantInfo != null)
                {
                    // Set before any other step, so it is already in place if a later step throws.
                    App.ConfirmationNumber = registrantInfo.ConfirmationNumber;
                    // The analytics event name is the event ID followed by ",Login"; an event ID
                    // of 42 gives "42,Login".
                    Analytics.TrackEvent($"{Model.Event.EventId}," + "Login");
                    // Any failure of the item log call is swallowed, so logging problems never
                    // stop the login.
                    try
                    {
                        await _mobileApi.SetAppItemLog(Model.Event.ApiSettings,
                            new AppItemLog()
                            {
                                EventID = Model.Event.EventId,
                                MenuItemId = Model.AppMenuItemId,
                                ConfirmationNumber = registrantInfo.ConfirmationNumber
                            });
                    }
                    catch { }

                    // Copies the registrant's details into the event's user profile and stamps the
                    // login time in UTC.
                    Model.Event.UserProfile.ConfirmationNumber = registrantInfo.ConfirmationNumber;
                    Model.Event.UserProfile.RegistrationType = registrantInfo.RegistrationType;
                    Model.Event.UserProfile.ActualFirstName = registrantInfo.FirstName;
                    Model.Event.UserProfile.PreferredFirstName = registrantInfo.PreferredFirstName;
                    Model.Event.UserProfile.LastName = registrantInfo.LastName;
                    Model.Event.UserProfile.Title = registrantInfo.Title;
                    Model.Event.UserProfile.CompanyName = registrantInfo.CompanyName;
                    Model.Event.UserProfile.Email = registrantInfo.Email;
                    Model.Event.UserProfile.MobilePhone = registrantInfo.MobilePhone;
                    Model.Event.UserProfile.LinkedInUrl = registrantInfo.LinkedInURL;
                    Model.Event.UserProfile.IsShowInAttendeeList = registrantInfo.ShowInAttendeeList;
                    Model.Event.UserProfile.IsMarkAsSafe = registrantInfo.MarkAsSafe;
                    Model.Event.UserProfile.UtcLoginDate = DateTime.UtcNow;
                    bool regCategorySet = false;

                    //
                    // We need to determine what registration category the user is in
                    // We'll assume Attendee to start with
                    //

                    var regTypes = await _mobileApi.GetAppRegType(Model.Event.ApiSettings, Model.Event.EventId, "Attendee");
                    // Categories are tried in the order Attendee, Exhibitor, Sponsor, with one API
                    // call each, and the first list holding a Description equal to the
                    // registration type wins. The match is exact and case-sensitive, and a type
                    // found only in the Sponsor list costs three calls.
                    if (regTypes?.RegTypes != null && regTypes.RegTypes.Where(p => p.Description == registrantInfo.RegistrationType).Any())
                    {
                        Model.Event.UserProfile.RegCategory = RegCategory.Attendee;
                        regCategorySet = true;
                    }

                    if (!regCategorySet)
                    {
                        // An exception from any of these lookups leaves through the outer catch
                        // blocks, so the event is not saved and no navigation happens.
                        regTypes = await _mobileApi.GetAppRegType(Model.Event.ApiSettings, Model.Event.EventId, "Exhibitor");
                        if (regTypes?.RegTypes != null && regTypes.RegTypes.Where(p => p.Description == registrantInfo.RegistrationType).Any())
                        {
                            Model.Event.UserProfile.RegCategory = RegCategory.Exhibitor;
                            regCategorySet = true;
                        }
                    }

                    if (!regCategorySet)
                    {
                        regTypes = await _mobileApi.GetAppRegType(Model.Event.ApiSettings, Model.Event.EventId, "Sponsor");
                        if (regTypes?.RegTypes != null && regTypes.RegTypes.Where(p => p.Description == registrantInfo.RegistrationType).Any())
                        {
                            Model.Event.UserProfile.RegCategory = RegCategory.Sponsor;
                            regCategorySet = true;
                        }
                    }

                    // When no list matches, the category falls back to Attendee.
                    if (!regCategorySet)
                        Model.Event.UserProfile.RegCategory = RegCategory.Attendee;

                    // Stored upper-cased on the event, while App.ConfirmationNumber and the user
                    // profile keep the casing returned by the API.
                    Model.Event.ConfirmationNumber = registrantInfo.ConfirmationNumber.ToUpperInvariant();

                    //
                    // Load some values we'll need immediately
                    //
                    EventViewModel.Current.LoadChatHistory();
                    EventViewModel.Current.LoadSocialFeedHistory();
                    // Saved after the profile, category and confirmation number are set, so the
                    // saved event includes them.
                    _eventManager.SaveEvent();
                    // IsEventLoaded is written only after SaveEvent has returned.
                    _localStorage.SaveObject<bool>("IsEventLoaded", true);

                    //
                    // Include the EventID and RegistrationType/Confirmation Number in the segmentation
                    _notificationSegmentation?.SetSegmentation(registrantInfo.EventID, registrantInfo.RegistrationType,
                        registrantInfo.ConfirmationNumber);

                    //
                    // We need to establish a connection to the back-end app service hub
                    // (As an user of the app, we have to wait to establish the connection to the SignalR
                    // until after we have logged in...we can't do this when we log into the app at the onset, because
                    // at that point in time the Current User isn't defined.  However at this point, we are logged in,
                    // and will now be able to map the SignalR service hub connection request.
                    //

                    _eventManager.Event.ConnectToSignalR();


                    // Hands the event to EventDataUpdateViewModel, which shows progress and then
                    // opens the home page.
                    App.NavigateToEventPage<EventDataUpdateViewModel>(null, Model.Event);
                }
                else
                {
                    // Shown when the API returns no registrant; the user stays on this page.
                    await DialogService.DisplayAlert(Localizer.PopupEventLoginFailTitle,
                        Localizer.PopupEventLoginFailMessage, Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
                return;
            }
            catch (System.Net.Http.HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception is reported with Credential1 from the model, with no dialog,
                // and the user stays on this page.
                App.ReportError(ex, false, description:"EventLoginViewModel.ExecuteLoginAsync()", detail:$"(UNEXPECTED EXCEPTION) Credential: {Model.Credential1}");
            }
            finally
            {
                // Runs on every path, including the returns in the catch blocks, so the busy
                // indicator is cleared and the links reappear.
                BusyMessage = String.Empty;
                IsBusy = false;
            }
        }
    }
}
