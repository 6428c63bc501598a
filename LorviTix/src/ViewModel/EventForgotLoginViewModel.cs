/*
 * Sends a request to recover event login details for an email address, then returns the user to
 * the event selection page. EmailAddress is bound from the view, and RecoverCredentialsCommand
 * runs RequestLoginCredentials. That method uses the event held by the login model that
 * EventLoginViewModel pushes with this page. IsBusy and BusyMessage show progress and reject
 * repeat taps. Success or failure is reported in a dialog before navigating away, while network
 * errors show a dialog and leave the user on this page.
 */
using System;
using System.Threading.Tasks;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class EventForgotLoginViewModel : PageViewModelBase<EventLoginModel>, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        private IEventManager _eventManager;
        private string _emailAddress;
        private ICommand _recoverCredentialsCommand;
        private bool _isBusy;
        private string _busyMessage;


        public EventForgotLoginViewModel(IMobileApi mobileApi, IEventManager eventManager)
        {
            _mobileApi = mobileApi;
            _eventManager = eventManager;
        }

        public override string PageName => Localizer.PageNameForgotLogin;

        /// <summary>
        /// There is no Init override here, so this returns whatever event the manager was last
        /// given; EventLoginViewModel sets it in its own Init before pushing this page.
        /// </summary>
        public EventViewModel Event => _eventManager.Event;

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                // Stored exactly as entered, without trimming.
                if (String.Equals(_emailAddress, value, StringComparison.Ordinal))
                    return;
                _emailAddress = value;
                RaisePropertyChanged();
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
                RaisePropertyChanged();
            }
        }


        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                if (String.Equals(_busyMessage, value, StringComparison.Ordinal))
                    return;
                _busyMessage = value;
                RaisePropertyChanged();
            }
        }

        //*****************************************
        // COMMANDS
        //*****************************************

        public ICommand RecoverCredentialsCommand => _recoverCredentialsCommand ??= new Command(async () => await RequestLoginCredentials());

        //*****************************************
        // PRIVATE METHODS
        //*****************************************

        private async Task RequestLoginCredentials()
        {
            // Drops repeated taps while a request is running, since the Command has no can-execute
            // check.
            if (IsBusy)
                return;

            //
            // Validate login credentials
            //
            if (String.IsNullOrWhiteSpace(EmailAddress))
            {
                // Only an empty or whitespace-only address is rejected; its format is not checked
                // before the API call.
                await DialogService.DisplayAlert(Localizer.PopupRecoverLoginNoEmailTitle,
                    Localizer.PopupRecoverLoginNoEmailMessage, Localizer.ButtonLabelOk);
                return;
            }

            try
            {
                // Setting IsBusy first makes the guard above reject further taps for the whole
                // call.
                IsBusy = true;
                BusyMessage = $"{Localizer.ScreenUpdateRecoveringLogin}...";
                // A fixed half-second pause before the request keeps the busy message on screen
                // for at least that long.
                await Task.Delay(500);

                //
                // Send the forgot login request
                //
                var success = await _mobileApi.GetAppProfileRecoverLogin(Model.Event.ApiSettings,
                    Model.Event.EventId, EmailAddress);

                // Both branches end on the event selection page; only the dialog text differs.
                if (success)
                {
                    await DialogService.DisplayAlert(Localizer.PopupRecoverLoginSuccessTitle,
                        Localizer.PopupRecoverLoginSuccessMessage, Localizer.ButtonLabelOk);
                    App.NavigateToNonEventPage<EventSelectViewModel>(null);
                }
                else
                {
                    await DialogService.DisplayAlert(Localizer.PopupRecoverLoginFailTitle,
                        Localizer.PopupRecoverLoginFailMessage, Localizer.ButtonLabelOk);
                    App.NavigateToNonEventPage<EventSelectViewModel>(null);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is shown as a network timeout; the user stays on this page and
                // finally still clears the busy state.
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
                // Any other exception is reported with the email address, with no dialog, and the
                // user stays on this page.
                App.ReportError(ex, false, description:"EventForgotLoginViewModel.RequestLoginCredentials()", detail:$"(UNEXPECTED EXCEPTION) Email Address: {EmailAddress}");
            }
            finally
            {
                // Runs on every path, including the returns in the catch blocks, so the busy
                // indicator is always cleared.
                BusyMessage = String.Empty;
                IsBusy = false;
            }
        }
    }
}
