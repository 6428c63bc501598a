/*
 * Drives the event check-in screen: a registrant is checked in by camera barcode scan or a typed
 * confirmation number, or found by name and handed to a registrant list page. Both check-in paths
 * feed ConfirmationNumber into CheckInAsync, which calls the mobile API, shows a success or
 * failure state with a sound, and then refreshes the event totals. Continuous scanning loops the
 * scanner after each success until a scan is cancelled or a check-in fails. After a failure,
 * ConfirmFailureCommand restarts that loop. The success banner either waits for
 * ConfirmSuccessCommand or hides itself after a fixed delay, as decided by ConfirmCheckInSuccess.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using LorviTix.Api;
using LorviTix.Model;
using LorviTix.Api.Dto;
using FreshMvvm;
using System.Windows.Input;
using Xamarin.Forms;
using Plugin.SimpleAudioPlayer;

namespace LorviTix.ViewModel
{
    public class CheckInViewModel : DataUpdatePageViewModelBase<CheckInModel>
    {
        private IMobileApi _mobileApi = null;
        /// <summary>
        /// Any of the three players may be null when LoadSound finds no resource or gets no player,
        /// so each Play call is null-conditional.
        /// </summary>
        private ISimpleAudioPlayer _barcodeScanSound = null;
        private ISimpleAudioPlayer _checkInSuccessSound = null;
        private ISimpleAudioPlayer _checkInFailureSound = null;

        /// <summary>
        /// Time the success banner stays up before hiding itself, used only when
        /// ConfirmCheckInSuccess is false, such as during continuous scanning.
        /// </summary>
        private const int CHECK_IN_RESULT_DELAY = 2500;//milliseconds

        /// <summary>
        /// Guards ExecuteScanBarcodesAsync against re-entry while a scan loop is already running.
        /// </summary>
        private bool _isScanning = false;
        private bool _isCheckInSuccess = false;
        private bool _isCheckInFailure = false;
        private bool _isShowManualCheckIn = false;
        private bool _isManualCheckIn = false;
        private string _checkInResultMessage = null;
        private string _registrantName = null;
        private string _confirmationNumber = string.Empty;
        private bool _isShowRegistrantLookup = false;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private ImageSource _registrantImageSource = null;

        private ICommand _scanBarcodeCommand = null;
        private ICommand _showManualCheckInCommand = null;
        private ICommand _showRegistrantLookupCommand = null;
        private ICommand _registrantSearchCommand = null;
        private ICommand _confirmSuccessCommand = null;
        private ICommand _confirmFailureCommand = null;
        private ICommand _checkInCommand = null;
        private ICommand _cancelCommand = null;

        #region protected functions

        /// <summary>
        /// Refreshes the event data from the API every time the page appears, so the totals reflect
        /// check-ins made elsewhere.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            UpdateDataFromApi(true, true, false);
        }

        /// <summary>
        /// Called after a data refresh; the three totals are computed from Model, so the view must
        /// be told to re-read them.
        /// </summary>
        protected override async Task OnDataUpdated()
        {
            RaisePropertyChanged(nameof(TotalRegistered));
            RaisePropertyChanged(nameof(TotalCheckedIn));
            RaisePropertyChanged(nameof(TotalRemaining));

            // Completes at once; the method does no real asynchronous work.
            await Task.Delay(0);
        }

        #endregion

        #region  public functions

        /// <summary>
        /// The three sounds are loaded once here and reused for every scan and check-in result.
        /// </summary>
        public CheckInViewModel(IMobileApi mobileApi) : base(true)
        {
            _mobileApi = mobileApi;
            _barcodeScanSound = LoadSound("barcode_scan.mp3");
            _checkInSuccessSound = LoadSound("check-in_success.mp3");
            _checkInFailureSound = LoadSound("check-in_failure.mp3");
        }

        #endregion

        #region properties

        public string EventName
        {
            // Null-conditional all the way down, so the name reads as null until Model and its
            // event settings are loaded.
            get { return Model?.Event?.Settings?.EventName;  }
        }

        public int TotalRegistered
        {
            get { return Model.TotalRegistered; }
        }

        public int TotalCheckedIn
        {
             get { return Model.TotalCheckedIn; }
        }

        public int TotalRemaining
        {
            // Derived rather than stored, for example 120 registered and 45 checked in gives 75;
            // OnDataUpdated raises it together with its two inputs.
            get { return TotalRegistered - TotalCheckedIn; }
        }

        public bool IsScanning
        {
            get { return _isScanning; }
            set
            {
                if(_isScanning != value)
                {
                    _isScanning = value;
                    RaisePropertyChanged(nameof(IsScanning));
                }
            }
        }

        /// <summary>
        /// Backed by Model rather than a field, so the setting lives with the check-in data.
        /// </summary>
        public bool IsContinuousScanningEnabled
        {
            get { return Model.IsContinuousScanEnabled; }
            set
            {
                if(IsContinuousScanningEnabled != value)
                {
                    Model.IsContinuousScanEnabled = value;
                    // ConfirmCheckInSuccess depends on this flag, so bindings to it are refreshed
                    // too.
                    RaisePropertyChanged(nameof(ConfirmCheckInSuccess));
                    RaisePropertyChanged(nameof(IsContinuousScanningEnabled));
                }
            }
        }

        public bool IsCheckInSuccess
        {
            get { return _isCheckInSuccess; }
            set
            {
                if(_isCheckInSuccess != value)
                {
                    _isCheckInSuccess = value;
                    RaisePropertyChanged(nameof(IsCheckInSuccess));
                }
            }
        }

        public bool IsCheckInFailure
        {
            get { return _isCheckInFailure; }
            set
            {
                if(_isCheckInFailure != value)
                {
                    _isCheckInFailure = value;
                    RaisePropertyChanged(nameof(IsCheckInFailure));
                }
            }
        }

        public bool IsShowManualCheckIn
        {
            get { return _isShowManualCheckIn; }
            set
            {
                if(_isShowManualCheckIn != value)
                {
                    _isShowManualCheckIn = value;
                    RaisePropertyChanged(nameof(IsShowManualCheckIn));
                }
            }
        }

        /// <summary>
        /// True for a typed-number check-in and reset by each barcode scan run; it also decides
        /// whether a failure restarts the scanner.
        /// </summary>
        public bool IsManualCheckIn
        {
            get { return _isManualCheckIn; }
            set
            {
                if(_isManualCheckIn != value)
                {
                    _isManualCheckIn = value;
                    // ConfirmCheckInSuccess depends on this flag as well.
                    RaisePropertyChanged(nameof(ConfirmCheckInSuccess));
                    RaisePropertyChanged(nameof(IsManualCheckIn));
                }
            }
        }

        public string CheckInResultMessage
        {
            get { return _checkInResultMessage; }
            set
            {
                if(!string.Equals(_checkInResultMessage, value, StringComparison.Ordinal))
                {
                    _checkInResultMessage = value;
                    RaisePropertyChanged(nameof(CheckInResultMessage));
                }
            }
        }

        public string RegistrantName
        {
            get { return _registrantName; }
            set
            {
                if (!string.Equals(_registrantName, value, StringComparison.Ordinal))
                {
                    _registrantName = value;
                    RaisePropertyChanged(nameof(RegistrantName));
                }
            }
        }

        /// <summary>
        /// Stored and returned upper-cased, so a typed "ab12cd34" is sent to the API as "AB12CD34";
        /// null stays null.
        /// </summary>
        public string ConfirmationNumber
        {
            get { return _confirmationNumber?.ToUpperInvariant(); }
            set
            {
                if(!string.Equals(_confirmationNumber, value, StringComparison.Ordinal))
                {
                    _confirmationNumber = value?.ToUpperInvariant();
                    RaisePropertyChanged(nameof(ConfirmationNumber));
                }
            }
        }

        /// <summary>
        /// True when the success banner must be dismissed by the user. With continuous scanning on
        /// and a scanned badge it is false, so the banner hides after CHECK_IN_RESULT_DELAY and the
        /// next scan starts; a manual check-in always needs confirmation.
        /// </summary>
        public bool ConfirmCheckInSuccess
        {
            get { return !IsContinuousScanningEnabled || IsManualCheckIn; }
        }

        public bool IsShowRegistrantLookup
        {
            get { return _isShowRegistrantLookup; }
            set
            {
                if(_isShowRegistrantLookup != value)
                {
                    _isShowRegistrantLookup = value;
                    RaisePropertyChanged(nameof(IsShowRegistrantLookup));
                }
            }
        }

        /// <summary>
        /// Search names are upper-cased the same way as the confirmation number.
        /// </summary>
        public string FirstName
        {
            get { return _firstName?.ToUpperInvariant(); }
            set
            {
                if(!string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    _firstName = value?.ToUpperInvariant();
                    RaisePropertyChanged(nameof(FirstName));
                }
            }
        }

        public string LastName
        {
            get { return _lastName?.ToUpperInvariant(); }
            set
            {
                if(!string.Equals(_lastName, value, StringComparison.Ordinal))
                {
                    _lastName = value?.ToUpperInvariant();
                    RaisePropertyChanged(nameof(LastName));
                }
            }
        }

        /// <summary>
        /// Lets the view show a placeholder while no head shot is loaded.
        /// </summary>
        public bool NoRegistrantImage
        {
            get { return RegistrantImageSource == null;  }
        }

        public ImageSource ScanBarcode
        {
            get { return GetImage("scan_barcodes.png"); }
        }

        public ImageSource RegistrantImageSource
        {
            get { return _registrantImageSource;  }
            set
            {
                if(!Equals(_registrantImageSource, value))
                {
                    _registrantImageSource = value;
                    // NoRegistrantImage is derived from this value and must be refreshed with it.
                    RaisePropertyChanged(nameof(NoRegistrantImage));
                    RaisePropertyChanged(nameof(RegistrantImageSource));
                }
            }
        }

        #endregion

        #region commands

        public ICommand ScanBarcodesCommand
        {
            // Each command is created on first access and cached, so bindings always get the same
            // instance.
            get { return _scanBarcodeCommand ?? (_scanBarcodeCommand = new Command(async () => await ExecuteScanBarcodesAsync())); }
        }

        public ICommand ShowManualCheckInCommand
        {
            get { return _showManualCheckInCommand ?? (_showManualCheckInCommand = new Command(async () => await ExecuteShowManualCheckInAsync())); }
        }

        public ICommand ShowRegistrantLookupCommand
        {
            get { return _showRegistrantLookupCommand ?? (_showRegistrantLookupCommand = new Command(async () => await ExecuteShowRegistrantLookupAsync())); }
        }

        public ICommand RegistrantSearchCommand
        {
            get { return _registrantSearchCommand ?? (_registrantSearchCommand = new Command(async () => await ExecuteRegistrantSearchAsync())); }
        }

        public ICommand ConfirmSuccessCommand
        {
            get { return _confirmSuccessCommand ?? (_confirmSuccessCommand = new Command(async () => await ExecuteConfirmSuccessAsync())); }
        }

        public ICommand ConfirmFailureCommand
        {
            get { return _confirmFailureCommand ?? (_confirmFailureCommand = new Command(async () => await ExecuteConfirmFailureAsync())); }
        }

        public ICommand ManualCheckInCommand
        {
            get { return _checkInCommand ?? (_checkInCommand = new Command(async () => await ExecuteManualCheckInAsync())); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new Command(async () => await ExecuteCancelAsync())); }
        }

        #endregion


        /// <summary>
        /// Runs the scan loop: each pass clears the number, checks camera permission, scans, plays
        /// the scan sound and checks in. The loop ends on a denied permission, a cancelled scan
        /// (null result), a failed check-in, or after one pass when continuous scanning is off.
        /// </summary>
        private async Task ExecuteScanBarcodesAsync()
        {
            // A second tap while the loop is running is ignored.
            if (IsScanning)
                return;

            try
            {
                IsScanning = true;
                // Marks this run as a scan so a failure may restart the scanner and the success
                // banner follows the continuous-scan setting.
                IsManualCheckIn = false;

                IBarcodeScanner scanner = DependencyService.Get<IBarcodeScanner>();
                string scanMessage = Localizer.ScreenMessageScanBadge;
                string barcodeScan = null;

                do
                {
                    // Cleared before each scan so a cancelled scan does not leave the last badge's
                    // number behind.
                    ConfirmationNumber = string.Empty;

                    if (!await CameraManager.RequestPermission())
                    {
                        return;
                    }

                    barcodeScan = await scanner?.ScanAsync(string.Empty, scanMessage);

                    // Null means the user backed out of the scanner, which ends continuous
                    // scanning too.
                    if (barcodeScan == null)
                        return;

                    _barcodeScanSound?.Play();

                    // Only the first 8 characters are used as the confirmation number, so a scan
                    // of "ABCD1234XYZ" checks in "ABCD1234"; shorter codes pass through unchanged.
                    if (barcodeScan.Length > 8)
                        ConfirmationNumber = barcodeScan.Substring(0, 8);
                    else
                        ConfirmationNumber = barcodeScan;

                    // On success with continuous scanning this includes the banner delay, so the
                    // next scan opens only after the banner hides.
                    await CheckInAsync();

                    //If this condition is met it means check-in failed so loop should be exited to avoid endless loop to keep showing failures
                    if (IsCheckInFailure)
                        return;

                } while (barcodeScan != null && IsContinuousScanningEnabled);

               

            }
            catch
            { }
            finally
            {
                // Runs on every exit path, including the early returns and swallowed exceptions,
                // so a later tap or ConfirmFailure can start scanning again.
                IsScanning = false;
            }
        }

        private async Task ExecuteShowManualCheckInAsync()
        {
            // Starts the manual entry panel with an empty field rather than the last scanned
            // number.
            ConfirmationNumber = string.Empty;
            IsShowManualCheckIn = true;

            await Task.Delay(0);
        }

        private async Task ExecuteManualCheckInAsync()
        {
            // Checks the upper-cased number; blank or whitespace-only input shows an alert and
            // makes no API call.
            if (string.IsNullOrWhiteSpace(ConfirmationNumber))
            {
                await DialogService.DisplayAlert(Localizer.PopupConfirmationNumberMissingTitle, Localizer.PopupConfirmationNumberMissingMessage, 
                                                                        Localizer.ButtonLabelOk);

                return;
            }

            // Set before the call so ConfirmCheckInSuccess is true and a success waits for the
            // user to dismiss it.
            IsManualCheckIn = true;
            await CheckInAsync();
        }
        
        private async Task ExecuteShowRegistrantLookupAsync()
        {
            IsShowRegistrantLookup = true;

            await Task.Delay(0);
        }

        private async Task ExecuteRegistrantSearchAsync()
        {
            // Busy is shown before validation; the finally block clears it on every path,
            // including the missing-name return.
            BusyMessage = Localizer.ScreenUpdateSearching + "...";
            IsBusy = true;

            try
            {
                // Either name alone is enough to search; only both blank is rejected.
                if(string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(LastName))
                {
                    await DialogService.DisplayAlert(Localizer.PopupRegistrantNameMissingTitle, Localizer.PopupRegistrantNameMissingMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // Builds the list model for the next page, carrying the current event along with
                // it.
                RegistrantsModel model = new RegistrantsModel();
                model.Event = Model.Event;
                model.RegistrantList = new ObservableCollection<RegistrantDetailModel>();

                AppProfiles profiles = await _mobileApi.GetAppProfiles(Model.Event.ApiSettings, Model.Event.EventId, FirstName, LastName);

                // A null response, null profile array or empty array all fall through to the
                // not-found alert.
                if (profiles != null && profiles.Profiles != null && profiles.Profiles.Length > 0)
                {
                    foreach (AppProfile profile in profiles.Profiles)
                    {
                        RegistrantDetailModel registrant = new RegistrantDetailModel
                        {
                            Name = profile.FirstName + " " + profile.LastName,
                            MobileNumber = profile.MobilePhone,
                            ConfirmationNumber = profile.ConfirmationNumber,
                            IsCheckedIn = profile.CheckedIn
                        };

                        model.RegistrantList.Add(registrant);
                    }
                }

                if (model.RegistrantList.Count > 0)
                {
                    // The lookup panel is closed and the names cleared only after the list page
                    // has been pushed, so a failed search keeps the user's input.
                    await CoreMethods.PushPageModel<RegistrantsViewModel>(model);
                    IsShowRegistrantLookup = false;

                    FirstName = string.Empty;
                    LastName = string.Empty;
                }
                else
                {
                    await DialogService.DisplayAlert(Localizer.PopupRegistrantNotFoundTitle, Localizer.PopupRegistrantNotFoundMessage, Localizer.ButtonLabelOk);
                }
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "CheckInViewModel.ExecuteRegistrantSearchAsync()");
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ExecuteConfirmSuccessAsync()
        {
            IsCheckInSuccess = false;

            await Task.Delay(0);
        }

        /// <summary>
        /// Dismisses the failure banner; because the scan loop returned on failure, scanning is
        /// resumed here when the failure came from a continuous barcode scan.
        /// </summary>
        private async Task ExecuteConfirmFailureAsync()
        {
            IsCheckInFailure = false;

            if(!IsManualCheckIn && IsContinuousScanningEnabled)
            {
                await ExecuteScanBarcodesAsync();
            }
        }

        private async Task ExecuteCancelAsync()
        {
            IsShowManualCheckIn = false;
            IsShowRegistrantLookup = false;

            await Task.Delay(0);
        }

        /// <summary>
        /// Sends ConfirmationNumber to the badge-scan API and turns the outcome into the success or
        /// failure state. A null response counts as an invalid number with an unknown name; a
        /// thrown exception is reported and shown as a timeout for OperationCanceledException
        /// (which includes task cancellation) or as no connection otherwise.
        /// </summary>
        private async Task CheckInAsync()
        {
            AppBadgeScanResult scanResult = null;

            // A timeout or lost connection is reported and shown as a failed check-in.
            try
            {
                BusyMessage = Localizer.ScreenUpdateCheckingIn + "...";
                // IsBusy is cleared in finally before the result is shown, so the busy overlay
                // never covers the success or failure banner.
                IsBusy = true;

                scanResult = await _mobileApi.GetAppBadgeScan(Model.Event.ApiSettings, Model.Event.AdminUsername, true, ConfirmationNumber);
                CheckInResultMessage = scanResult != null ? scanResult.Message : Localizer.ScreenMessageInvalidConfirmationNumber;
                RegistrantName = scanResult != null ? scanResult.Name : Localizer.ScreenMessageUnknownName;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "CheckInViewModel.CheckInAsync()", ConfirmationNumber);
                CheckInResultMessage = ex is OperationCanceledException ? Localizer.PopupNetworkTimeoutMessage : Localizer.PopupNetworkNoConnectionMessage;
                RegistrantName = Localizer.ScreenMessageUnknownName;
            }
            finally
            {
                IsBusy = false;
            }
            
            // Only the exact, case-sensitive result "Success" counts; a null response, an
            // exception or any other result text takes the failure path.
            if (scanResult?.Result == "Success")
            {
                // The server's message is replaced by the local success text; failures keep the
                // server or error message set above.
                CheckInResultMessage = Localizer.ScreenMessageCheckInSuccess.ToUpper();
                await NotifyCheckInSuccessAsync();
            }
            else
            {
                NotifyCheckInFailure();
            }

            //We are updating these values after the alert for speed - if we do it before the user has to wait while they are updating.
            UpdateDataFromApi(true, true, false);

            // Closes the manual entry panel after either result so the banner is visible.
            if (IsShowManualCheckIn)
                IsShowManualCheckIn = false;
        }

        /// <summary>
        /// The head shot is loaded before the banner is raised, so the banner opens with the image
        /// or the placeholder already decided.
        /// </summary>
        private async Task NotifyCheckInSuccessAsync()
        {
            await LoadRegistrantImageAsync();
            IsCheckInSuccess = true;
            _checkInSuccessSound?.Play();

            // When no confirmation is required the banner clears itself; otherwise it stays until
            // ConfirmSuccessCommand.
            if(!ConfirmCheckInSuccess)
            {
                await Task.Delay(CHECK_IN_RESULT_DELAY);
                IsCheckInSuccess = false;
            }
        }

        /// <summary>
        /// The failure banner has no timer; it stays until ConfirmFailureCommand dismisses it.
        /// </summary>
        private void NotifyCheckInFailure()
        {
            IsCheckInFailure = true;
            _checkInFailureSound?.Play();
        }

        /// <summary>
        /// This function is used to load the registrant's head shot.
        /// </summary>
        /// <returns></returns>
        public async Task LoadRegistrantImageAsync()
        {
            // Cleared first so a previous registrant's photo is never shown for the current one,
            // even when the request fails.
            RegistrantImageSource = null;

            try
            {
                if (_mobileApi == null)
                    return;

                // Uses the current ConfirmationNumber, so this must run before the number is
                // changed by the next scan.
                AppImageReg image = await _mobileApi.GetAppImageReg(Model.Event.ApiSettings, ConfirmationNumber);

                if (image != null)
                {
                    // The Base64 text is decoded inside the stream factory, when the image is
                    // loaded, not when this property is set.
                    RegistrantImageSource = ImageSource.FromStream(() =>
                    {
                        return new MemoryStream(System.Convert.FromBase64String(image.Base64String));
                    });
                }
            }
            catch (Exception)
            {

                // Any failure leaves the image null, so the view shows the placeholder and the
                // check-in result still appears.
                return;
            }

            
        }

        /// <summary>
        /// Loads a sound embedded under the LorviTix.Assets.Sounds resource prefix; returns null if
        /// the resource or player is missing, which is why every Play call uses ?.
        /// </summary>
        public ISimpleAudioPlayer LoadSound(string fileName)
        {
            var assembly = GetType().Assembly;
            // The resource name is the prefix plus the file name, for example
            // "LorviTix.Assets.Sounds.barcode_scan.mp3".
            Stream audioStream = assembly.GetManifestResourceStream("LorviTix.Assets.Sounds." + fileName);

            if (audioStream != null)
            {
                ISimpleAudioPlayer player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();

                if (player != null)
                {
                    // The player is given the resource stream directly and kept in a field for
                    // replay.
                    player.Load(audioStream);
                    return player;
                }
            }

            return null;
        }
    }
}
