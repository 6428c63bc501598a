/*
 * Backs a profile page where the user confirms or updates their profile. The editable preferred
 * first name and attendee-list flag are copied from Model into local fields and compared against
 * Model to set the update button's colors. The update command writes them back to Model, posts
 * them through IMobileApi, and uploads a pending photo. Photos picked or taken through CrossMedia
 * are held as bytes in _imageData with NewImageLoaded set until an upload succeeds. The
 * attendee-list toggle has its own command that posts at once and then resyncs the local flag from
 * Model.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class MyProfileViewModel : DataUpdatePageViewModelBase<MyProfileModel>
    {
        /// <summary>
        /// The `as` cast leaves this null whenever the passed IChatHub is not a ChatHub instance.
        /// </summary>
        readonly ChatHub _chatHub;
        readonly IEventManager _eventManager;
        readonly IMobileApi _mobileApi;

        /// <summary>
        /// Bytes of the last picked or taken photo, read by ExecuteUpdateProfile when
        /// NewImageLoaded is set and by the ImageSource factory each time the preview loads.
        /// </summary>
        public byte[] _imageData;
        /// <summary>
        /// True while the local name or attendee-list flag differs from Model; recomputed only by
        /// UpdateProfileChanged and read by the button color properties.
        /// </summary>
        bool _isProfileChanged;
        string _preferredFirstName;
        bool _isShowInAttendeeList;

        /// <summary>
        /// Set when a photo is loaded and cleared only after a successful image upload, so a failed
        /// upload is retried on the next update.
        /// </summary>
        bool _newImageLoaded;
        /// <summary>
        /// Command instances are created on first access and cached in these fields, so bindings
        /// always get the same object.
        /// </summary>
        ICommand _navigateToLinkedIn;
        ICommand _addPhotoCommand;
        ICommand _updateProfileCommand;
        ICommand _updateMarkAsSafeCommand;

        public MyProfileViewModel(IEventManager eventManager, IMobileApi mobileApi, IChatHub chatHub)
           : base(true)
        {
            _eventManager = eventManager;
            _mobileApi = mobileApi;
            _chatHub = chatHub as ChatHub;
        }

        /// <summary>
        /// UpdateProfileData reads Model, so it runs after the base initialization.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            UpdateProfileData();
        }

        /// <summary>
        /// Until the profile is confirmed, the page uses the confirm-profile title and hides the
        /// navigation menu icon.
        /// </summary>
        public override string PageName
            => Model.IsUserProfileConfirmed
            ? base.PageName
            : Localizer.PageNameConfirmProfile;

        public override bool ShowNavigationMenuIcon => Model.IsUserProfileConfirmed;

        /// <summary>
        /// Re-copies the editable fields from the refreshed Model; the empty property name tells
        /// bindings that every property changed, and the zero delay only satisfies the async
        /// signature.
        /// </summary>
        protected override async Task OnDataUpdated()
        {
            UpdateProfileData();
            RaisePropertyChanged(string.Empty);

            await Task.Delay(0);
        }

        public string DisplayName
        {
            get
            {
                // The preferred name appears only once confirmed, when enabled and when it is not
                // blank; e.g. first "Ann", preferred " Annie ", last "Lee" gives "Ann (Annie)
                // Lee".
                if (Model.IsUserProfileConfirmed && IsPreferredNameEnabled && !string.IsNullOrWhiteSpace(PreferredFirstName))
                    return FirstName + " (" + PreferredFirstName?.Trim() + ") " + LastName;
                return FirstName + " " + LastName;
            }
        }

        public bool IsExhibitorOrSponsor => Model.IsExhibitorOrSponsor;

        public FontIconViewModel MissingLogoIcon => Model.IsExhibitor ? Icon.Exhibitor : Icon.Sponsor;

        public bool IsShowCustomizeProfileEnabled => !Model.IsExhibitorOrSponsor && IsPreferredNameEnabled;

        /// <summary>
        /// For example "Lee, Ann"; string concatenation treats a null part as empty.
        /// </summary>
        public string FullName => LastName + ", " + FirstName;
        public string FirstName => Model.ActualFirstName?.Trim();
        public string LastName => Model.LastName?.Trim();
        public string Title => Model.Title?.Trim();
        public string CompanyName => Model.CompanyName?.Trim();
        public string Email => Model.Email?.Trim();
        public string MobilePhone => Model.MobilePhone?.Trim();

        public string LinkedInUrl => Model.LinkedInUrl?.Trim();
        public string PreferredFirstName
        {
            get => _preferredFirstName;
            set
            {
                // The ordinal equality check stops repeated notifications and change recomputation
                // when the same value is set again.
                if (string.Equals(_preferredFirstName, value, StringComparison.Ordinal))
                    return;

                _preferredFirstName = value;
                // DisplayName is built from this value, so it is raised as well.
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(PreferredFirstName));
                UpdateProfileChanged();
            }
        }

        public bool IsShowInAttendeeList
        {
            get => _isShowInAttendeeList;
            set
            {
                // Same guard as PreferredFirstName, so setting an unchanged value raises nothing.
                if (_isShowInAttendeeList == value)
                    return;

                _isShowInAttendeeList = value;
                RaisePropertyChanged(nameof(IsShowInAttendeeList));
                UpdateProfileChanged();
            }
        }

        public void UpdateProfileChanged()
        {
            // String != is ordinal, so any difference in case or spacing from
            // Model.PreferredFirstName counts as a change.
            _isProfileChanged = _preferredFirstName != Model.PreferredFirstName
                || IsShowInAttendeeList != Model.IsShowInAttendeeList;

            // Only the button colors depend on the change state, so only they are refreshed.
            RaisePropertyChanged(nameof(UpdateProfileButtonTextColor));
            RaisePropertyChanged(nameof(UpdateProfileButtonBackColor));
        }

        public bool IsPreferredNameEnabled => Model.IsPreferredFirstNameEnabled;
        /// <summary>
        /// Each optional contact field is shown only when Model enables it and its value is not
        /// blank.
        /// </summary>
        public bool IsTitleEnabled => Model.IsTitleEnabled && !string.IsNullOrWhiteSpace(Model.Title);
        public bool IsCompanyNameEnabled => Model.IsCompanyNameEnabled && !string.IsNullOrWhiteSpace(Model.CompanyName);
        public bool IsEmailEnabled => Model.IsEmailEnabled && !string.IsNullOrWhiteSpace(Model.Email);
        public bool IsMobilePhoneEnabled => Model.IsMobilePhoneEnabled && !string.IsNullOrWhiteSpace(Model.MobilePhone);
        /// <summary>
        /// The attendee-list switch needs all three: Attendee registration category, the model
        /// setting, and an Attendees menu item on the event.
        /// </summary>
        public bool IsShowInAttendeeListEnabled => Model.RegCategory == RegCategory.Attendee
            && Model.IsShowInAttendeeListEnabled && Model.Event.Attendees.IsMenuItem;
        public bool IsShowInChatListEnabled => false;
        public bool IsLinkedInEnabled => Model.IsLinkedInUrlEnabled && !string.IsNullOrWhiteSpace(Model.LinkedInUrl);

        public string UpdateProfileButtonText => !Model.IsUserProfileConfirmed
            ? Localizer.ButtonLabelMyProfileConfirm
            : Localizer.ButtonLabelMyProfileUpdate;

        /// <summary>
        /// Confirmed with no pending edits gives ButtonText on ButtonBack; before confirmation or
        /// with pending edits the two colors swap to stand out.
        /// </summary>
        public Color UpdateProfileButtonTextColor => (Model.IsUserProfileConfirmed && !_isProfileChanged)
            ? Color.ButtonText
            : Color.ButtonBack;

        public Color UpdateProfileButtonBackColor => (Model.IsUserProfileConfirmed && !_isProfileChanged)
            ? Color.ButtonBack
            : Color.ButtonText;

        public FontIconViewModel UpdateProfileIcon => !Model.IsUserProfileConfirmed ? Icon.Confirm : Icon.Upload;

        /// <summary>
        /// Setting an unchanged value raises no notification.
        /// </summary>
        public bool NewImageLoaded
        {
            get
            {
                return _newImageLoaded;
            }
            set
            {
                if (_newImageLoaded == value)
                    return;

                _newImageLoaded = value;
                RaisePropertyChanged(nameof(NewImageLoaded));
            }
        }

        /// <summary>
        /// Both read Model.ProfileImage, so code that replaces it must raise HasImage and
        /// ProfileImage itself.
        /// </summary>
        public bool HasImage => ProfileImage != null;
        public ImageSource ProfileImage => Model.ProfileImage;

        public override ImageSource BackgroundImage => EventViewModel.Current.EventBackgroundImage;

        /// <summary>
        /// The async lambdas return to Command at their first await; each Execute method handles
        /// its own errors, except navigation.
        /// </summary>
        public ICommand NavigateToLinkedIn
            => _navigateToLinkedIn ?? (_navigateToLinkedIn = new Command(async () => await ExecuteNavigateToLinkedInAsync()));

        public ICommand AddPhotoCommand
            => _addPhotoCommand ?? (_addPhotoCommand = new Command(async () => await ExecuteAddPhotoAsync()));

        public ICommand UpdateProfileCommand
            => _updateProfileCommand ?? (_updateProfileCommand = new Command(async () => await ExecuteUpdateProfile()));

        public ICommand UpdateShowInAttendeesList
            => _updateMarkAsSafeCommand ?? (_updateMarkAsSafeCommand = new Command(async () => await ExecuteUpdateShowInAttendeesList()));

        async Task ExecuteNavigateToLinkedInAsync()
        {
            // A blank URL does nothing; otherwise the trimmed URL goes through
            // AppMethods.GetValidUrl before the Uri is built.
            if (!string.IsNullOrWhiteSpace(LinkedInUrl))
                await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(LinkedInUrl)));
        }

        public async Task ExecuteAddPhotoAsync()
        {
            var result = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet(Localizer.PopupSelectOption,
                Localizer.ButtonLabelCancel, null,
                Localizer.ButtonLabelPhotoChooseExisting, Localizer.ButtonLabelPhotoTakeNew);

            // The chosen label is matched against the option labels; cancel or dismissing the
            // sheet matches neither and does nothing.
            if (result == Localizer.ButtonLabelPhotoChooseExisting)
                await SelectPhoto();
            else if (result == Localizer.ButtonLabelPhotoTakeNew)
                await TakePhoto();
        }

        void UpdateProfileData()
        {
            // Assigning through the properties raises their notifications and recomputes the
            // change state against Model.
            PreferredFirstName = Model.PreferredFirstName?.Trim();
            IsShowInAttendeeList = Model.IsShowInAttendeeList;
        }

        public async Task ExecuteUpdateProfile()
        {
            // The busy flag keeps a second tap from starting a parallel update.
            if (IsBusy)
                return;

            // Captured before confirmation is set, because it picks the message variants and
            // whether to navigate home afterwards.
            var wasPreviouslyConfirmed = Model.IsUserProfileConfirmed;

            try
            {
                IsBusy = true;
                BusyMessage = (Model.IsUserProfileConfirmed ? Localizer.ScreenUpdateMyProfileUpdate : Localizer.ScreenUpdateMyProfileConfirm) + "...";

                // Trimming through the setter also refreshes DisplayName and the change state.
                PreferredFirstName = PreferredFirstName?.Trim();

                // Model is updated before the API call, so these values stay local even when the
                // call fails.
                Model.PreferredFirstName = PreferredFirstName;
                Model.LinkedInUrl = LinkedInUrl;
                Model.IsShowInAttendeeList = IsShowInAttendeeList;

                var action = new AppProfile
                {
                    ConfirmationNumber = Model.ConfirmationNumber,
                    EventID = Model.Event.EventId,
                    PreferredFirstName = Model.PreferredFirstName,
                    LinkedInURL = Model.LinkedInUrl,
                    ShowInAttendeeList = Model.IsShowInAttendeeList,
                    MarkAsSafe = Model.IsMarkAsSafe,
                };

                var profileResult = await _mobileApi.SetAppProfile(Model.Event.ApiSettings, action);
                // Item1 of the returned tuple is the success flag.
                var profileSuccess = profileResult.Item1;

                var imageSuccess = false;
                // An image is uploaded only when a new photo is pending; its file name is the
                // confirmation number plus ".jpg".
                if (NewImageLoaded && _imageData != null)
                {
                    var image = new AppImageReg
                    {
                        ID = 0,
                        EventID = Model.Event.EventId,
                        ConfirmationNumber = Model.ConfirmationNumber,
                        FileName = Model.ConfirmationNumber + ".jpg",
                        Base64String = Convert.ToBase64String(_imageData),
                    };

                    var result = await _mobileApi.SetAppImageReg(Model.Event.ApiSettings, image);
                    imageSuccess = result.Item1;

                    if (imageSuccess)
                    {
                        // Storing the base64 in Model and clearing NewImageLoaded stops the next
                        // update from uploading it again.
                        Model.ProfileImageData = image.Base64String;
                        NewImageLoaded = false;
                    }
                }
                else
                    imageSuccess = HasImage;

                // Even if not successful, update the local status for consistency
                Model.IsUserProfileConfirmed = true;

                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(UpdateProfileButtonText));
                RaisePropertyChanged(nameof(UpdateProfileButtonTextColor));
                RaisePropertyChanged(nameof(UpdateProfileButtonBackColor));
                RaisePropertyChanged(nameof(UpdateProfileIcon));
                // Persists the local Model changes, including the confirmed flag, whether or not
                // the API calls succeeded.
                _eventManager.SaveEvent();

                // Four outcomes: both succeed gives success; both fail gives failure; profile
                // fails but image succeeds gives failure with photo; profile succeeds without an
                // image gives success without photo.
                if (profileSuccess && imageSuccess)
                {
                    await DialogService.DisplayAlert(Localizer.PopupMyProfileConfirmUpdateSuccessTitle,
                        wasPreviouslyConfirmed ? Localizer.PopupMyProfileUpdateSuccessMessage : Localizer.PopupMyProfileConfirmSuccessMessage,
                        Localizer.ButtonLabelOk);
                }
                else if (!profileSuccess && !imageSuccess)
                {
                    await DialogService.DisplayAlert(Localizer.PopupMyProfileConfirmUpdateFailTitle,
                        wasPreviouslyConfirmed ? Localizer.PopupMyProfileUpdateFailMessage : Localizer.PopupMyProfileConfirmFailMessage,
                        Localizer.ButtonLabelOk);
                }
                else if (!profileSuccess)
                {
                    await DialogService.DisplayAlert(Localizer.PopupMyProfileConfirmUpdateFailWithPhotoTitle,
                        wasPreviouslyConfirmed ? Localizer.PopupMyProfileUpdateFailWithPhotoMessage : Localizer.PopupMyProfileConfirmFailWithPhotoMessage,
                        Localizer.ButtonLabelOk);
                }
                else if (!imageSuccess)
                {
                    await DialogService.DisplayAlert(Localizer.PopupMyProfileConfirmUpdateSuccessNoPhotoTitle,
                        wasPreviouslyConfirmed ? Localizer.PopupMyProfileUpdateSuccessNoPhotoMessage : Localizer.PopupMyProfileConfirmSuccessNoPhotoMessage,
                        Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                // A request timeout surfaces as OperationCanceledException.
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                // Any other exception is reported without a dialog to the user.
                App.ReportError(ex, false, nameof(MyProfileViewModel) + "." + nameof(ExecuteUpdateProfile) + "()", "(UNEXPECTED EXCEPTION)");
            }
            finally
            {
                // The finally block always clears busy state and recomputes the change state, so
                // the button colors match whatever Model now holds.
                BusyMessage = string.Empty;
                IsBusy = false;
                UpdateProfileChanged();
            }

            // Runs after the finally block even when an exception was caught, so a first-time
            // confirm attempt always leaves for the home page.
            if (!wasPreviouslyConfirmed)
                EventMenuViewModel.Current.NavigateToHomePage();
        }

        public async Task ExecuteUpdateShowInAttendeesList()
        {
            // Only confirmed profiles can post the toggle; the payload takes the other fields from
            // Model, so unsaved preferred-name edits are not sent.
            if (IsBusy || !Model.IsUserProfileConfirmed)
                return;

            try
            {
                IsBusy = true;
                await Task.Delay(500);

                var action = new AppProfile
                {
                    ConfirmationNumber = Model.ConfirmationNumber,
                    EventID = Model.Event.EventId,
                    PreferredFirstName = Model.PreferredFirstName,
                    LinkedInURL = Model.LinkedInUrl,
                    ShowInAttendeeList = IsShowInAttendeeList,
                    MarkAsSafe = Model.IsMarkAsSafe,
                };

                var result = await _mobileApi.SetAppProfile(Model.Event.ApiSettings, action);
                // Model takes the new value only when the server reports success.
                if (result.Item1)
                    Model.IsShowInAttendeeList = IsShowInAttendeeList;
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
                // The return still runs the finally block, which restores the toggle.
                return;
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
                return;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, nameof(MyProfileViewModel) + "." + nameof(ExecuteUpdateShowInAttendeesList) + "()",
                    "(UNEXPECTED EXCEPTION) Show In Attendees List: " + (IsShowInAttendeeList ? "TRUE" : "FALSE"));
            }
            finally
            {
                IsBusy = false;
                // Resyncing from Model reverts a failed change; e.g. switching on while the post
                // fails leaves Model false, so the toggle returns to off, and the extra
                // notification refreshes the binding even when the value is unchanged.
                IsShowInAttendeeList = Model.IsShowInAttendeeList;
                RaisePropertyChanged(nameof(IsShowInAttendeeList));
            }
        }

        public async Task SelectPhoto()
        {
            try
            {
                // If storage permission is denied, the method returns without a message.
                var requested = await StorageManager.RequestPermission();

                if (!requested)
                    return;

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DialogService.DisplayAlert(Localizer.PopupStorageUnavailableTitle, Localizer.PopupStorageUnavailableMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // The picker scales the image so its larger side is at most 256 pixels, saves at
                // quality 92 and drops metadata.
                var options = new PickMediaOptions
                {
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 256,
                    CompressionQuality = 92,
                    SaveMetaData = false,
                };

                using var file = await CrossMedia.Current.PickPhotoAsync(options);
                if (file == null)
                    return;

                // The stream has the image's rotation applied, and it is rewound so the copy
                // starts at the first byte.
                using var stream = file.GetStreamWithImageRotatedForExternalStorage();
                stream.Seek(0, SeekOrigin.Begin);

                // Cleared first so a failed copy leaves no earlier photo's bytes behind.
                _imageData = null;
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    _imageData = memoryStream.ToArray();

                    NewImageLoaded = true;
                    // The factory reads _imageData and opens a new MemoryStream on each call,
                    // since a stream can be read only once; replacing the field later changes what
                    // the source shows.
                    Model.ProfileImage = ImageSource.FromStream(() => new MemoryStream(_imageData));
                }

                // HasImage and ProfileImage are computed from Model, so they are raised explicitly
                // after the change.
                RaisePropertyChanged(nameof(HasImage));
                RaisePropertyChanged(nameof(ProfileImage));
            }
            catch (Exception ex)
            {
                // Any failure, including in permission or picking, is reported and shown as a
                // photo-selection error.
                App.ReportError(ex, true, nameof(MyProfileViewModel) + "." + nameof(SelectPhoto) + "()", "");
                await DialogService.DisplayAlert(Localizer.PopupPhotoSelectFailTitle, Localizer.PopupPhotoSelectFailMessage, Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// Follows the same steps as SelectPhoto but uses camera permission, camera checks and
        /// capture options.
        /// </summary>
        public async Task TakePhoto()
        {
            try
            {
                if (!await CameraManager.RequestPermission())
                    return;

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DialogService.DisplayAlert(Localizer.PopupCameraUnavailableTitle, Localizer.PopupCameraUnavailableMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // Saves under the event name, or the app name when that is missing or blank, not
                // in the album, preferring the front camera with cropping allowed.
                var options = new StoreCameraMediaOptions
                {
                    Directory = string.IsNullOrWhiteSpace(Model?.Event?.Settings?.EventName) ? App.AppConfig.AppName : Model.Event.Settings.EventName,
                    SaveToAlbum = false,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 256,
                    CompressionQuality = 92,
                    DefaultCamera = CameraDevice.Front,
                    AllowCropping = true,
                    SaveMetaData = false,
                };

                // A null file means capture was cancelled, and nothing changes.
                using var file = await CrossMedia.Current.TakePhotoAsync(options);
                if (file == null)
                    return;

                using var stream = file.GetStreamWithImageRotatedForExternalStorage();
                stream.Seek(0, SeekOrigin.Begin);

                // As in SelectPhoto, the old bytes are dropped before copying the new capture.
                _imageData = null;
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    _imageData = memoryStream.ToArray();

                    NewImageLoaded = true;
                    // The preview factory re-reads the bytes through a new stream each time it
                    // loads.
                    Model.ProfileImage = ImageSource.FromStream(() => new MemoryStream(_imageData));
                }

                RaisePropertyChanged(nameof(HasImage));
                RaisePropertyChanged(nameof(ProfileImage));
            }
            catch (Exception ex)
            {
                // Camera failures are reported and shown with the camera failure message.
                App.ReportError(ex, true, nameof(MyProfileViewModel) + "." + nameof(TakePhoto) + "()", "");
                await DialogService.DisplayAlert(Localizer.PopupCameraFailTitle, Localizer.PopupCameraFailMessage, Localizer.ButtonLabelOk);
            }
        }
    }
}
