/*
 * Builds the scan screen: it shows the user's own profile as a QR code and scans other badges with
 * the device camera. A person-to-person scan splits the code back into fields and can open the
 * scanned LinkedIn page or save a contact. An exhibitor's scan keeps only the badge's first eight
 * characters and posts them to the API as a lead. Either path opens a notes dialog, and the
 * dialog's finish or cancel command closes the flow. Two kinds of state carry a scan into that
 * later command: the parsed fields in _userData and the uppercased number in _confirmationNumber.
 * The sounds and the success, failure and busy flags report each outcome.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace LorviTix.ViewModel
{
    public class ScanViewModel : DataUpdatePageViewModelBase<ScanModel>
    {
        /// <summary>
        /// Used both to join the QR fields and, on scan, as the test that a code is a delimited
        /// badge rather than a plain number.
        /// </summary>
        private const string DELIMITER = ",";
        /// <summary>
        /// Milliseconds the lead-retrieval success banner stays visible before it hides itself.
        /// </summary>
        private const int SCREEN_MESSAGE_DELAY = 2500;

        private IMobileApi _mobileApi;

        // Sounds
        private ISimpleAudioPlayer _barcodeScanSound;
        private ISimpleAudioPlayer _networkingSuccessSound;
        private ISimpleAudioPlayer _networkingFailureSound;

        /// <summary>
        /// Set each time BarcodeData is read; a scanned badge must split into at least this many
        /// fields to be accepted as a person-to-person scan.
        /// </summary>
        private int _numberOfBarcodeFields;
        /// <summary>
        /// Fields of the most recent delimited scan; FinishScanAsync reads indices 1 to 6 from it
        /// when saving a contact.
        /// </summary>
        private string[] _userData;
        /// <summary>
        /// Holds the first eight characters of the last scan, stored uppercase.
        /// </summary>
        private string _confirmationNumber = string.Empty;

        private bool _isScanning = false;
        private bool _showScanNotesDialog;
        private string _scanNotes;
        private bool _showLinkedInMissing;
        private bool _isLeadRetrievalSuccess;
        private bool _isLeadRetrievalFailure;
        private string _leadRetrievalResultMessage;

        private ICommand _navigateToLinkedIn;
        private ICommand _scanBarcodeCommand;
        private ICommand _finishScanCommand;
        private ICommand _cancelScanCommand;
        private ICommand _scanLinkedInCommand;
        private ICommand _confirmFailureCommand;

        public ScanViewModel(IMobileApi mobileApi) : base(true)
        {
            _mobileApi = mobileApi;

            // Each player may be null if its resource or the player can't be created, so it is
            // only ever played through ?.Play().
            _barcodeScanSound = LoadSound("barcode_scan.mp3");
            _networkingSuccessSound = LoadSound("check-in_success.mp3");
            _networkingFailureSound = LoadSound("check-in_failure.mp3");
        }

        #region Privates

        /// <summary>
        /// Raising BarcodeData makes the view redraw the QR code from the new profile, and that
        /// read also refreshes _numberOfBarcodeFields.
        /// </summary>
        protected override async Task OnDataUpdated()
        {
            await Task.Delay(0);
            RaisePropertyChanged(nameof(BarcodeData));
        }

        #endregion

        #region Publics

        public bool IsScanning
        {
            get => _isScanning;
            set
            {
                if (_isScanning == value) return;
                _isScanning = value;
                RaisePropertyChanged();
            }
        }

        public string ConfirmationNumber =>
            Model.Event.ConfirmationNumber;

        /// <summary>
        /// Exhibitors and sponsors are shown by company; anyone else is shown as "First Last", for
        /// example "Jane Doe".
        /// </summary>
        public string UserName =>
            (Model.Event.UserProfile.IsExhibitorOrSponsor)
                ? Model.Event.UserProfile.CompanyName
                : Model.Event.UserProfile.FirstName + " " + Model.Event.UserProfile.LastName;

        public string Title => Model.Event.UserProfile.Title;
        /// <summary>
        /// Each Has* flag is false for exhibitors and sponsors, so their personal details stay
        /// hidden even when filled in.
        /// </summary>
        public bool HasTitle => !Model.Event.UserProfile.IsExhibitorOrSponsor && !string.IsNullOrWhiteSpace(Title);
        
        public string CompanyName => Model.Event.UserProfile.CompanyName;
        public bool HasCompanyName => !Model.Event.UserProfile.IsExhibitorOrSponsor && !string.IsNullOrWhiteSpace(CompanyName);

        public string Email => Model.Event.UserProfile.Email;
        public bool HasEmail => !Model.Event.UserProfile.IsExhibitorOrSponsor && !string.IsNullOrWhiteSpace(Email);

        public string MobilePhone => Model.Event.UserProfile.MobilePhone;
        public bool HasMobilePhone => !Model.Event.UserProfile.IsExhibitorOrSponsor && !string.IsNullOrWhiteSpace(MobilePhone);

        public string LinkedInUrl => Model.Event.UserProfile.LinkedInUrl;
        public bool HasLinkedInUrl => !Model.Event.UserProfile.IsExhibitorOrSponsor && !string.IsNullOrWhiteSpace(LinkedInUrl);

        public BarcodeFormat BarcodeFormat => BarcodeFormat.QR_CODE;

        public string BarcodeData
        {
            get
            {
                // A null field is written as nothing between two commas by string.Join, so the
                // code keeps all seven positions and the indices read on scan still line up.
                var data = new[]
                {
                    Model.Event.UserProfile.ConfirmationNumber,
                    Model.Event.UserProfile.FirstName + " " +
                    Model.Event.UserProfile.LastName,
                    Model.Event.UserProfile.Title,
                    Model.Event.UserProfile.CompanyName,
                    Model.Event.UserProfile.Email,
                    Model.Event.UserProfile.MobilePhone,
                    Model.Event.UserProfile.LinkedInUrl
                };
                _numberOfBarcodeFields = data.Length;
                // Fields are joined with a comma. A value with a comma, or one that starts with a
                // quote, goes in quotes with its quotes doubled, so it stays one field when the
                // code is split on scan. The field order here is the index order read in
                // ExecuteScanBarcodeAsync and FinishScanAsync (1 name, 2 title, 3 company, 4 email,
                // 5 phone, 6 LinkedIn).
                return string.Join(DELIMITER, data.Select(p => p != null && (p.Contains(DELIMITER) || p.StartsWith("\"")) ? "\"" + p.Replace("\"", "\"\"") + "\"" : p));
            }
        }

        public string LeadRetrievalConfirmationNumber
        {
            // Uppercased on both write and read, so "ab12cd34" is always returned as "AB12CD34".
            get => _confirmationNumber?.ToUpperInvariant();
            set
            {
                // The comparison is against the stored uppercase value, so setting "abc" over
                // "ABC" still passes and raises a change.
                if (string.Equals(_confirmationNumber, value, StringComparison.Ordinal)) return;
                _confirmationNumber = value?.ToUpperInvariant();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new options object is built on every read from the fixed 260 by 260 size.
        /// </summary>
        public EncodingOptions BarcodeOptions => new EncodingOptions()
            { Width = BarcodeWidth, Height = BarcodeHeight };

        public int BarcodeWidth => 260;

        public int BarcodeHeight => 260;

        public bool ShowScanNotesDialog
        {
            get => _showScanNotesDialog;
            set
            {
                if (_showScanNotesDialog == value) return;
                _showScanNotesDialog = value;
                RaisePropertyChanged();
            }
        }

        public string ScanNotes
        {
            get => _scanNotes;
            set
            {
                if (string.Equals(_scanNotes, value, StringComparison.Ordinal)) return;
                _scanNotes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is true only for users who are not exhibitors, and IsLeadRetrievalEnabled only for
        /// exhibitors, so at most one of the two scan modes applies to a user.
        /// </summary>
        public bool IsPersonToPersonScanningEnabled =>
            !Model.Event.UserProfile.IsExhibitorOrSponsor &&
            Model.IsPersonToPersonScanningEnabled;

        public bool ShowLinkedInMissing
        {
            get => _showLinkedInMissing;
            set
            {
                if (_showLinkedInMissing == value) return;
                _showLinkedInMissing = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLeadRetrievalEnabled =>
            Model.Event.UserProfile.IsExhibitorOrSponsor &&
            Model.IsLeadRetrievalEnabled;

        public bool IsLeadRetrievalSuccess
        {
            get => _isLeadRetrievalSuccess;
            set
            {
                if (_isLeadRetrievalSuccess == value) return;
                _isLeadRetrievalSuccess = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLeadRetrievalFailure
        {
            get => _isLeadRetrievalFailure;
            set
            {
                if (_isLeadRetrievalFailure == value) return;
                _isLeadRetrievalFailure = value;
                RaisePropertyChanged();
            }
        }

        public string LeadRetrievalResultMessage
        {
            get => _leadRetrievalResultMessage;
            set
            {
                if (string.Equals(_leadRetrievalResultMessage, value, StringComparison.Ordinal)) return;
                _leadRetrievalResultMessage = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand NavigateToLinkedIn =>
            _navigateToLinkedIn ?? (_navigateToLinkedIn = new Command(async () =>
                await ExecuteNavigateToLinkedInAsync()));

        /// <summary>
        /// The badge scan and the LinkedIn scan share ExecuteScanBarcodeAsync; only the
        /// goToLinkedIn flag differs.
        /// </summary>
        public ICommand ScanBarcodeCommand => _scanBarcodeCommand ?? (
                                                  _scanBarcodeCommand = new Command(async () =>
                                                      await ExecuteScanBarcodeAsync()));

        /// <summary>
        /// Finish and cancel both run FinishScanAsync, which closes the notes dialog in either
        /// case.
        /// </summary>
        public ICommand FinishScanCommand => _finishScanCommand ?? (
            _finishScanCommand = new Command(async () =>
                await FinishScanAsync(true)));

        public ICommand CancelScanCommand => _cancelScanCommand ?? (
            _cancelScanCommand = new Command(async () =>
                await FinishScanAsync(false)));

        public ICommand ScanLinkedInCommand => _scanLinkedInCommand ?? (
            _scanLinkedInCommand = new Command(async () =>
                await ExecuteScanBarcodeAsync(goToLinkedIn: true)));

        /// <summary>
        /// Only clears the failure banner, which stays up until this command runs.
        /// </summary>
        public ICommand ConfirmFailureCommand => _confirmFailureCommand ?? (
            _confirmFailureCommand = new Command(() =>
                ExecuteConfirmFailure()));

        #endregion

        #region Methods

        private async Task ExecuteNavigateToLinkedInAsync()
        {
            // Opens the user's own LinkedIn address and does nothing when it is blank.
            if (!string.IsNullOrWhiteSpace(LinkedInUrl))
                await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(LinkedInUrl)));
        }

        private async Task ExecuteScanBarcodeAsync(bool goToLinkedIn = false)
        {
            // A second tap while a scan is running is ignored; the finally block clears the flag
            // on every exit, including the early returns and swallowed exceptions.
            if (IsScanning)
                return;

            try
            {
                IsScanning = true;

                var scanner = DependencyService.Get<IBarcodeScanner>(DependencyFetchTarget.GlobalInstance);
                string rawData = null;

                var scanMessage = Localizer.ScreenMessageScanBadge;
                // Cleared before the permission check, so a denied or cancelled scan leaves no
                // number from an earlier badge.
                LeadRetrievalConfirmationNumber = string.Empty;

                // Without camera permission the scan ends here with no sound.
                if (!await CameraManager.RequestPermission())
                    return;

                rawData = await scanner?.ScanAsync(string.Empty, scanMessage);

                // A null result ends the scan with no sound and no dialog.
                if (rawData == null)
                    return;

                // The scan beep plays for any read code, before the code is checked.
                _barcodeScanSound?.Play();

                // Get first 8 characters
                if (rawData.Length > 8)
                {
                    // A code of eight characters or fewer gets the failure sound. A longer one
                    // keeps its first eight, so "ab12cd34,Jane Doe,..." stores "AB12CD34".
                    LeadRetrievalConfirmationNumber = rawData.Substring(0, 8);

                    // Exhibitors stop here with an empty notes dialog; their scan is not split,
                    // and FinishScanAsync sends only this number.
                    if (IsLeadRetrievalEnabled)
                    {
                        ScanNotes = string.Empty;
                        ShowScanNotesDialog = true;
                        return;
                    }
                    
                    // For a person-to-person scan, a code without a comma is rejected with the
                    // failure sound.
                    if (rawData.Contains(DELIMITER))
                    {
                        // A field in quotes, with its quotes doubled, may hold commas.
                        _userData = Regex.Matches(rawData, "(?<=^|,)(?:\"((?:[^\"]|\"\")*)\"(?=,|$)|[^,]*)")
                            .Select(m => m.Groups[1].Success ? m.Groups[1].Value.Replace("\"\"", "\"") : m.Value).ToArray();

                        // For example, C1,"Doe, Jane",x splits into three fields, and the middle
                        // one is Doe, Jane without quotes. The scan is accepted only if it has at
                        // least as many fields as this device's own code.
                        if (_userData.Length >= _numberOfBarcodeFields)
                        {
                            if (goToLinkedIn)
                            {
                                // Index 6 is the LinkedIn field in BarcodeData's order.
                                var linkedInUrl = _userData[6].Trim();

                                // With an address present the page opens with the success sound,
                                // and no notes dialog or contact follows.
                                if (!string.IsNullOrWhiteSpace(linkedInUrl))
                                {
                                    _networkingSuccessSound?.Play();
                                    await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(linkedInUrl)));
                                    return;
                                }

                                // A badge with no LinkedIn address shows an alert instead.
                                await DialogService.DisplayAlert(Localizer.PopupLinkedInMissingTitle,
                                    Localizer.PopupLinkedInMissingMessage, Localizer.ButtonLabelOk);
                                return;
                            }

                            // The notes are prefilled with the event name; the contact is saved
                            // only when FinishScanCommand runs.
                            ScanNotes = Model.Event.Settings.EventName;
                            ShowScanNotesDialog = true;
                            return;
                        }
                        else
                        {
                            // Too few fields gives the failure sound and no dialog.
                            _networkingFailureSound?.Play();
                            return;
                        }
                    }
                    else
                    {
                        _networkingFailureSound?.Play();
                        return;
                    }
                }
                else
                {
                    _networkingFailureSound?.Play();
                    return;
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Runs after every path through the try, so the next tap can scan again.
                IsScanning = false;
            }
        }

        private async Task FinishScanAsync(bool finishScan)
        {
            // The dialog closes on both finish and cancel; a cancel stops here with nothing sent
            // or saved.
            ShowScanNotesDialog = false;

            if (!finishScan)
                return;

            if (IsLeadRetrievalEnabled)
            {
                // Exhibitors post the number kept from the scan, not the parsed fields.
                await LeadRetrievalAsync(LeadRetrievalConfirmationNumber);
            }
            else
            {
                _networkingSuccessSound?.Play();

                // Saves the scanned person from fields 1 to 6 (name, title, company, email, phone,
                // LinkedIn), each trimmed, with the trimmed notes. Field 0, the confirmation
                // number, is not passed.
                DependencyService.Get<ISaveContactToDevice>(DependencyFetchTarget.GlobalInstance)
                    .SaveContact(
                        _userData[1].Trim(),
                        _userData[2].Trim(),
                        _userData[3].Trim(),
                        _userData[4].Trim(),
                        _userData[5].Trim(),
                        _userData[6].Trim(),
                        ScanNotes.Trim());
            }
        }

        private async Task LeadRetrievalAsync(string confirmationNumber)
        {
            try
            {
                // Shows the busy overlay while the API call is in flight.
                BusyMessage = Localizer.ScreenUpdateCheckingIn + "...";
                IsBusy = true;

                // Pairs the exhibitor's own confirmation number with the scanned one and sends the
                // dialog's notes as comments.
                var leadRetrievalData = new AppLeadRetrievalData()
                {
                    ExhibitorConfirmationNumber = Model.Event.ConfirmationNumber,
                    ConfirmationNumber = confirmationNumber,
                    Comments = ScanNotes
                };

                var result = await _mobileApi.SetAppLeadRetrieval(Model.Event.ApiSettings, leadRetrievalData);

                // Busy is cleared before the outcome is shown; the finally block clears it again
                // when the call throws.
                IsBusy = false;

                // Item1 of the returned tuple is the success flag; no other item is read here.
                if (result.Item1)
                {
                    LeadRetrievalResultMessage = Localizer.ScreenMessageCheckInSuccess.ToUpper();
                    await NotifyLeadRetrievalSuccess();
                }
                else
                {
                    // A failure stays on screen until ConfirmFailureCommand clears it.
                    NotifyLeadRetrievalFailure();
                }
            }
            catch (Exception ex)
            {
                // A timeout or lost connection is reported and shown as a failed lead.
                App.ReportError(ex, true, "ScanViewModel.LeadRetrievalAsync()", confirmationNumber);
                NotifyLeadRetrievalFailure();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task NotifyLeadRetrievalSuccess()
        {
            // The success banner hides itself: it turns on, the sound plays, and after 2500 ms it
            // turns off with no user action.
            IsLeadRetrievalSuccess = true;

            _networkingSuccessSound?.Play();

            await Task.Delay(SCREEN_MESSAGE_DELAY);

            IsLeadRetrievalSuccess = false;
        }

        private void NotifyLeadRetrievalFailure()
        {
            // Unlike success, the failure banner has no timer here.
            IsLeadRetrievalFailure = true;

            _networkingFailureSound?.Play();
        }

        private void ExecuteConfirmFailure()
        {
            IsLeadRetrievalFailure = false;
        }

        /// <summary>
        /// Sounds are embedded resources under LorviTix.Assets.Sounds. If the resource or the player
        /// is missing, this returns null, and every call site uses ?.Play() for that reason.
        /// </summary>
        public ISimpleAudioPlayer LoadSound(string fileName)
        {
            // The full resource name is the folder prefix plus the file name, so
            // "barcode_scan.mp3" is looked up as LorviTix.Assets.Sounds.barcode_scan.mp3.
            var stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("LorviTix.Assets.Sounds." + fileName);

            if (stream != null)
            {
                var player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                if (player != null)
                {
                    player.Load(stream);
                    return player;
                }
            }

            return null;
        }

        #endregion
    }
}
