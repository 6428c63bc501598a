/*
 * Signs an event administrator in with a username and password and, on success, marks the event as
 * admin-controlled and moves to the data update page. Init hands the event held by the login model
 * to the event manager. The Username and Password properties write trimmed values into that same
 * model, and LoginCommand runs ExecuteLoginAsync. That method reads the model, may persist part of
 * it to local storage, and asks the mobile API for the dashboard user. It then copies the result
 * into the event's user profile, saves the event and navigates. IsBusy and BusyMessage drive a
 * busy indicator and also block a second login while one is running.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using FreshMvvm;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class EventAdminLoginViewModel : PageViewModelBase<EventLoginModel>, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        private ILocalStorage _localStorage;
        private IEventManager _eventManager;
        private bool _isBusy;
        private string _busyMessage;
        private ICommand _loginCommand;
        private INotificationSegmentation _notificationSegmentation;


        public EventAdminLoginViewModel(IMobileApi mobileApi, ILocalStorage localStorage, IEventManager eventManager,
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
            // Passes the event carried by the login model to the event manager; the Event property
            // below reads back from that same manager.
            _eventManager.InitializeEventData(Model.Event);
        }

        public override string PageName => "Admin Login";

        public EventViewModel Event => _eventManager.Event;

        //*****************************************
        // BUSINESS PROPERTIES
        //*****************************************

        public string Username
        {
            // Returns null while Model is null, but the setter dereferences both Model and the
            // incoming value, so writes need both to be non-null.
            get => Model?.AdminUsername;
            set
            {
                // Compares against the stored, already trimmed value, so setting the same text
                // again raises no property change.
                if (string.Equals(Username, value, StringComparison.Ordinal))
                    return;
                // Whitespace is trimmed before storing: entering " admin " stores "admin", which
                // is the value later sent to the API and persisted.
                Model.AdminUsername = value.Trim();
                RaisePropertyChanged(nameof(Username));
            }
        }

        public string Password
        {
            get => Model?.AdminPassword;
            set
            {
                if (string.Equals(Password, value, StringComparison.Ordinal))
                    return;
                Model.AdminPassword = value.Trim();
                RaisePropertyChanged(nameof(Password));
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
                RaisePropertyChanged(nameof(IsBusy));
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
                RaisePropertyChanged(nameof(BusyMessage));
            }
        }

        //*****************************************
        // COMMANDS
        //*****************************************

        public ICommand LoginCommand => _loginCommand ??= new Command(async () => await ExecuteLoginAsync());

        //*****************************************
        // METHODS
        //*****************************************

        private async Task ExecuteLoginAsync()
        {
            // Drops repeated taps while a login is running, since the Command is created without a
            // can-execute check and stays enabled.
            if (IsBusy)
                return;

            //
            // Validate login credentials
            //
            if (String.IsNullOrWhiteSpace(Username) || String.IsNullOrWhiteSpace(Password))
            {
                // Both fields must contain non-whitespace text; otherwise a dialog is shown and no
                // API call or storage write happens.
                await DialogService.DisplayAlert(Localizer.PopupEventLoginNoCredentialsTitle,
                    Localizer.PopupEventLoginNoCredentialsMessage, Localizer.ButtonLabelOk);
                return;
            }

            try
            {
                // Setting IsBusy first makes the guard at the top reject further taps for the
                // whole call.
                IsBusy = true;
                BusyMessage = $"{Localizer.ScreenUpdateEventLogin}...";

                //
                // Persist the credentials
                //
                if (App.AppConfig.PersistLoginCredentials)
                {
                    // Only part of the model is saved: AdminPassword is not copied, and
                    // Credential2 is left null when the configuration is UsernameAndPassword.
                    var credentials = new EventLoginModel
                    {
                        Credential1 = Model.Credential1,
                        Credential2 = Model.LoginConfiguration == LoginConfiguration.UsernameAndPassword
                            ? null
                            : Model.Credential2,
                        AdminUsername = Model.AdminUsername
                    };
                    // Uses the same CurrentEventLogin key that EventLoginViewModel writes, so an
                    // admin login replaces any attendee login stored there.
                    _localStorage.SaveObject<EventLoginModel>("CurrentEventLogin", credentials);
                }

                //
                // Go get the registrant info
                //
                var dashboardUserInfo = await _mobileApi.GetDashboardUser(Model.Event.ApiSettings,
                    Model.Event.EventId, Model.AdminUsername, Model.AdminPassword);

                // A null result is treated as wrong credentials and shows the login-failed dialog;
                // transport failures arrive in the catch blocks instead.
                if (dashboardUserInfo != null)
                {
                    // Only first name, last name, company and a UTC login time are copied; every
                    // other profile field keeps its current value.
                    Model.Event.UserProfile.ActualFirstName = dashboardUserInfo.FirstName;
                    Model.Event.UserProfile.LastName = dashboardUserInfo.LastName;
                    Model.Event.UserProfile.CompanyName = dashboardUserInfo.CompanyName;
                    Model.Event.UserProfile.UtcLoginDate = DateTime.UtcNow;

                    // The admin flag and username are set before SaveEvent, so they are part of
                    // what gets saved.
                    Model.Event.IsAdmin = true;
                    Model.Event.AdminUsername = Username;
                    _eventManager.SaveEvent();

                    // IsEventLoaded is written only after SaveEvent has returned.
                    _localStorage.SaveObject<bool>("IsEventLoaded", true);

                    // Segments notifications by event ID alone, passing empty strings for the
                    // other two values; skipped when no segmentation service was injected.
                    _notificationSegmentation?.SetSegmentation(dashboardUserInfo.EventID, string.Empty,
                        string.Empty);

                    // Hands the same event to EventDataUpdateViewModel, which takes over from
                    // here.
                    App.NavigateToEventPage<EventDataUpdateViewModel>(null, Model.Event);
                }
                else
                {
                    await DialogService.DisplayAlert(Localizer.PopupEventLoginFailTitle,
                        Localizer.PopupEventLoginFailMessage, Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is shown to the user as a network timeout; the return still runs
                // the finally block.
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
                // Any other exception is reported together with the username, with no dialog, and
                // the user stays on this page.
                App.ReportError(ex, false, description:"EventAdminLoginViewModel.ExecuteLoginAsync()", detail:$"(UNEXPECTED EXCEPTION) Username: {Username}");
            }
            finally
            {
                // Runs after every path through the try, including the returns in the catch
                // blocks, so the busy indicator is always dismissed.
                BusyMessage = String.Empty;
                IsBusy = false;
            }
        }
    }
}
