/*
 * Shows one registrant's details and lets the user check them in or out, call or text them, and
 * see their photo. Init starts a background load of the registrant image from the mobile API. The
 * check-in command asks the API to flip the current state and toggles Model.IsCheckedIn only on a
 * "Success" result. Many display properties derive from IsCheckedIn, so every state change
 * re-notifies them. The busy indicator and message are mirrored onto the registrant list view
 * model passed to the constructor, so the list page shows the same progress as the detail page.
 */
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using LorviTix.Api.Dto;
using LorviTix.Api;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class RegistrantDetailViewModel : PageViewModelBase<RegistrantDetailModel>, IRegistrationViewModel, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        /// <summary>
        /// May be null; the busy setters check for that before forwarding to it.
        /// </summary>
        private IBusyIndicatorViewModel _registrantList;

        public RegistrantDetailViewModel(IMobileApi mobileApi, IBusyIndicatorViewModel registrantList)
        {
            _mobileApi = mobileApi;
            _registrantList = registrantList;
        }

        #region Command Methods
        public async Task UpdateRegistrationAsync()
        {
            // This method added to prevent warning on async call below.
            await Task.Delay(0);
            AppBadgeScanResult checkInResult = null;

            try 
            {
                // The message describes the transition about to happen, so a registrant who is
                // checked in shows the checking-out text.
                BusyMessage = IsCheckedIn ? Localizer.ScreenUpdateCheckingOut + "..." : Localizer.ScreenUpdateCheckingIn + "...";
                IsBusy = true;
                // !IsCheckedIn is the requested new state: for a registrant who is not checked in,
                // the API is asked to check them in.
                checkInResult = await _mobileApi.GetAppBadgeScan(
                    Model.Event.ApiSettings, Model.Event.AdminUsername, !IsCheckedIn, ConfirmationNumber);                   
            }
            catch (OperationCanceledException) // Network timeout resulted in cancel token.
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException) // No network connection.
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception e) 
            {
                // Unexpected failures are only reported. checkInResult stays null, so the check-in
                // state is left unchanged.
                App.ReportError(e, false, "RegistrantDetailViewModel.UpdateRegistrationAsync()", "(UNEXPECTED EXCEPTION)");
            }
            finally
            {
                IsBusy = false;
            }

            // Only a result string of exactly "Success" toggles the local state; any other result,
            // including null, leaves it as it was.
            if (checkInResult?.Result == "Success")
            {
                Model.IsCheckedIn = !Model.IsCheckedIn;
            }

            // Dependent properties are re-notified whatever the outcome, so the view re-reads them
            // even when no toggle happened.
            RaisePropertyChanged(nameof(IsCheckedIn));
            RaisePropertyChanged(nameof(ListTextColor));
            RaisePropertyChanged(nameof(ListCardColor));
            RaisePropertyChanged(nameof(RegistrationStatusIcon));
            RaisePropertyChanged(nameof(DetailTextColor));
            RaisePropertyChanged(nameof(DetailCardColor));
            RaisePropertyChanged(nameof(RegistrationStatusText));
            RaisePropertyChanged(nameof(RegistrationUpdateText));
        }

        private async Task ExecuteCallPhoneNumberAsync()
        {
            try
            {
                // PhoneDialer.Open is synchronous; the method is async only so the failure alert
                // can be awaited.
                PhoneDialer.Open(MobileNumber);
            }
            catch (Exception e)
            {
                App.ReportError(e, true, "RegistrantDetailViewModel.ExecuteCallPhoneNumberAsync()", "Phone Number: " + MobileNumber);
                await DialogService.DisplayAlert(Localizer.PopupLaunchPhoneCallFailTitle, Localizer.PopupLaunchPhoneCallFailMessage, Localizer.ButtonLabelOk);
            }
        }

        private async Task ExecuteSendTextMessageAsync()
        {
            try
            {
                // The number is appended to the sms: scheme as is. A Uri or launcher exception is
                // reported together with the number and shown as a text-message failure.
                await Launcher.OpenAsync(new Uri(string.Format("sms:{0}", MobileNumber)));
            }
            catch (Exception e)
            {
                App.ReportError(e, true, "RegistrantDetailViewModel.ExecuteSendTextMessageAsync()", "Phone Number: " + MobileNumber);
                await DialogService.DisplayAlert(Localizer.PopupLaunchTextMessageFailTitle, Localizer.PopupLaunchTextMessageFailMessage, Localizer.ButtonLabelOk);
            }
        }
        public async Task LoadRegistrantImageAsync()
        {
            try
            {
                // The image is cleared first, so NoRegistrantImage is true while loading and stays
                // true when the API returns nothing or throws.
                RegistrantImageSource = null;
                if (_mobileApi == null)
                {
                    return;
                }
                var image = await _mobileApi.GetAppImageReg(Model.Event.ApiSettings, ConfirmationNumber);
                if (image != null)
                {
                    // The stream factory decodes the Base64 text each time the image source asks
                    // for a stream, producing a fresh MemoryStream for every read.
                    RegistrantImageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(image.Base64String)));
                }
            }
            catch (Exception e)
            {
                App.ReportError(e, false, "RegistrantDetailViewModel.LoadRegistrantImageAsync()", "");
            }
        }

        #endregion

        #region Event Handlers
        public override void Init(object initData)
        {
            base.Init(initData);

            // The load runs on the thread pool and is not awaited, so Init returns before the
            // image arrives and RegistrantImageSource is set from a background thread.
            var registrantLoad = Task.Run(async () => 
            {
                await LoadRegistrantImageAsync();
            });
        }

        #endregion

        #region Standard Bindable Properties
        public override string PageName => Localizer.PageNameRegistrantDetails;
        public string Name => Model.Name;
        public string MobileNumber => Model.MobileNumber;
        public string ConfirmationNumber => Model.ConfirmationNumber;
        public bool IsCheckedIn => Model.IsCheckedIn;
        #endregion

        #region Logic Bindable Properties
        public bool HasPhoneNumber => !string.IsNullOrWhiteSpace(MobileNumber);
        public string RegistrantIdentifier => Name + "  " + MobileNumber;
        public bool NoRegistrantImage => RegistrantImageSource == null;

        #endregion

        #region Style Bindable Properties
        /// <summary>
        /// When checked in, list items show white text on green. Otherwise they use the current
        /// event's colours, or black on white when no event colour view model is set.
        /// </summary>
        public Color ListTextColor => IsCheckedIn ? Xamarin.Forms.Color.White : EventViewModel.Current.EventColor?.ContentText ?? Xamarin.Forms.Color.Black;
        public Color ListCardColor => IsCheckedIn ? Xamarin.Forms.Color.Green : EventViewModel.Current.EventColor?.ContentBack ?? Xamarin.Forms.Color.White;
        public Color DetailTextColor => IsCheckedIn ? Xamarin.Forms.Color.White : Color.ContentBack;
        public Color DetailCardColor => IsCheckedIn ? Xamarin.Forms.Color.Green : Color.ContentText;
        public FontIconViewModel RegistrationStatusIcon
        {
            get
            {
                if (IsCheckedIn)
                {
                    return Icon.RegistrationConfirmed;
                }
                else
                {
                    return Icon.RegistrationOpen;
                }
            }
        }
        public string RegistrationStatusText => IsCheckedIn ? Localizer.ScreenMessageCheckedIn : Localizer.ScreenMessageNotCheckedIn;
        public string RegistrationUpdateText => IsCheckedIn ? "(" + Localizer.ButtonLabelTapToCheckOut + ")" : "(" + Localizer.ButtonLabelTapToCheckIn + ")";

        ImageSource _registrantImageSource;
        public ImageSource RegistrantImageSource 
        {
            get 
            { 
                return _registrantImageSource; 
            }
            set
            {
                if (Equals(_registrantImageSource, value))
                {
                    return;
                }
                _registrantImageSource = value;
                // NoRegistrantImage is derived from this value, so it is notified along with it.
                RaisePropertyChanged(nameof(NoRegistrantImage));
                RaisePropertyChanged(nameof(RegistrantImageSource));
            }
        }
        #endregion

        #region IBusyIndicatorViewModel Interface
        private string _message;
        public string BusyMessage
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value))
                {
                    return;
                }

                _message = value;
                RaisePropertyChanged(nameof(BusyMessage));

                // Forwarding the message keeps the list page's indicator text in step with the
                // detail page.
                if (_registrantList != null)
                {
                    _registrantList.BusyMessage = value;
                }
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set 
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));

                if (_registrantList != null)
                {
                    _registrantList.IsBusy = value;
                }
            }
        }
        #endregion

        #region Icommand Bindable Properties
        ICommand _updateRegistrationCommand;
        public ICommand UpdateRegistrationCommand => 
            _updateRegistrationCommand ?? (_updateRegistrationCommand = new Command(async () => await UpdateRegistrationAsync()));

        ICommand _callPhoneNumberCommand;
        public ICommand CallPhoneNumberCommand => 
            _callPhoneNumberCommand ?? (_callPhoneNumberCommand = new Command(async () => await ExecuteCallPhoneNumberAsync()));

        ICommand _sendTextMessageCommand;
        public ICommand SendTextMessageCommand => 
            _sendTextMessageCommand ?? (_sendTextMessageCommand = new Command(async () => await ExecuteSendTextMessageAsync()));

        #endregion
        /// <summary>
        /// A lighter refresh used by the list page. It re-notifies only the check-in state and the
        /// list-card properties, not the detail-page ones.
        /// </summary>
        public void UpdateRegistrationStatusIcon()
        {
            RaisePropertyChanged(nameof(IsCheckedIn));
            RaisePropertyChanged(nameof(ListTextColor));
            RaisePropertyChanged(nameof(ListCardColor));
            RaisePropertyChanged(nameof(RegistrationStatusIcon));
        }
    }
}
