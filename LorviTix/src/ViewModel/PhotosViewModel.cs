/*
 * Runs a photo gallery page for an event. Each data update rebuilds Photos from Model.Items,
 * wrapping every item in a PhotoDetailViewModel. Tapping a photo opens PhotoBrowser at that
 * photo's position. The viewer's option menu then works on a photo by its int index in Photos, to
 * like, unlike, save or delete it or go back. Adding a photo asks whether to pick one or take one,
 * encodes the image as base64, uploads it through _mobileApi and, if the upload succeeds, asks for
 * a data refresh. Network timeouts and lost connections are shown as dialogs, and other exceptions
 * go to App.ReportError.
 */
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Model;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Model is the PhotosModel that the base class fills. Photos holds the bindable per-photo view
    /// models built from it, and every index parameter below is a position in Photos.
    /// </summary>
    public class PhotosViewModel : DataUpdatePageViewModelBase<PhotosModel>
    {
        /// <summary>
        /// Carries the like, unlike, delete and upload calls. Each call takes
        /// Model.Event.ApiSettings.
        /// </summary>
        private IMobileApi _mobileApi;

        private ICommand _addPhotoCommand;
        private ICommand _photoTappedCommand;

        /// <summary>
        /// Created at construction so that OnDataUpdated can Clear it before anything has assigned
        /// Photos.
        /// </summary>
        private ObservableCollection<PhotoDetailViewModel> _photos = new ObservableCollection<PhotoDetailViewModel>();
        /// <summary>
        /// ShowPhotoBrowser and BackToGallery act on whatever instance the PhotoBrowser property
        /// holds at the time.
        /// </summary>
        private PhotoBrowser _photoBrowser = new PhotoBrowser();


        public PhotosViewModel(IMobileApi mobileApi) : base(updateDataOnFirstView: true)
        {
            _mobileApi = mobileApi;
        }

        /// <summary>
        /// Clears the existing collection and refills it instead of assigning a new one, so views
        /// bound to Photos get Clear and Add notifications on the same instance. Items keep the
        /// order of Model.Items.
        /// </summary>
        protected async override Task OnDataUpdated()
        {
            Photos.Clear();
            foreach (var photo in Model.Items)
            {
                var newItem = new PhotoDetailViewModel(_mobileApi);
                // Parent is set before Init, so it is already in place when the detail view model
                // is initialised.
                photo.Parent = Model;
                newItem.Init(photo);
                Photos.Add(newItem);
            }
            // IsPhotoListEmpty is computed from Model rather than stored, so its change has to be
            // raised by hand once the list has been rebuilt.
            RaisePropertyChanged(nameof(IsPhotoListEmpty));

            // The method awaits nothing else, and a zero delay completes at once.
            await Task.Delay(0);
        }

        public ObservableCollection<PhotoDetailViewModel> Photos
        {
            get => _photos;
            set
            {
                // Setting the same instance again returns early, so no change notification is
                // raised.
                if (Equals(Photos, value))
                    return;
                _photos = value;
                RaisePropertyChanged("Photos");
            }
        }

        /// <summary>
        /// True when Model is null, when Items is null or when Items has no entries. It reads
        /// Model.Items, not Photos.
        /// </summary>
        public bool IsPhotoListEmpty => Model?.Items == null || Model.Items.Count == 0;

        public PhotoBrowser PhotoBrowser
        {
            get => _photoBrowser;
            set
            {
                if (Equals(PhotoBrowser, value))
                    return;
                _photoBrowser = value;
                // Notifies listeners of both PhotoTappedCommand and PhotoBrowser when the browser
                // instance is replaced.
                RaisePropertyChanged("PhotoTappedCommand");
                RaisePropertyChanged("PhotoBrowser");
            }
        }

        /// <summary>
        /// Uploads send this confirmation number as OwnerConfID, so adding is enabled only when
        /// there is one.
        /// </summary>
        public bool IsAddPhotoEnabled => Model?.Event?.ConfirmationNumber != null;

        /// <summary>
        /// Every read gives a new name: a GUID as 32 upper-case hex digits in 8-4-4-4-12 groups,
        /// followed by ".jpg". Each upload reads it once.
        /// </summary>
        private string NewPhotoName => Guid.NewGuid().ToString().ToUpperInvariant() + ".jpg";

        public ICommand AddPhotoCommand
        {
            get
            {
                // Created on first read and cached in _addPhotoCommand, so every later read
                // returns the same instance.
                return _addPhotoCommand ?? (_addPhotoCommand = new Command(async () =>
                {
                    await ExecuteAddPhotoAsync();
                }));
            }
        }

        public ICommand PhotoTappedCommand
        {
            get
            {
                // The command parameter must be the tapped PhotoDetailViewModel. It is looked up
                // in Photos to find the start index.
                return _photoTappedCommand ?? (_photoTappedCommand = new Command<PhotoDetailViewModel>((item) =>
                {
                    ShowPhotoBrowser(item);
                }));
            }
        }

        /// <summary>
        /// Builds the option list for the photo at index. Like or Unlike appears only when liking
        /// is enabled, chosen by the current LikedPhoto state. Save always appears. Delete appears
        /// for admins or for the photo's owner. Back always appears. For example, a non-admin who
        /// has liked someone else's photo sees Unlike, Save and Back.
        /// </summary>
        public async Task ShowEllipsisMenu(int index)
        {
            var list = new List<string>();


            if (Photos[index].IsLikeEnabled)
            {
                list.Add(Photos[index].LikedPhoto ? Localizer.ButtonLabelPhotoUnlike : Localizer.ButtonLabelPhotoLike);
            }
            list.Add(Localizer.ButtonLabelPhotoSave);
            if (Model.Event.IsAdmin || Photos[index].OwnerConfirmationNumber == Model.Event.ConfirmationNumber)
            {
                list.Add(Localizer.ButtonLabelPhotoDelete);
            }
            list.Add(Localizer.ButtonLabelPhotoBack);


            string result = await Application.Current.MainPage.DisplayActionSheet(
                Localizer.PopupSelectOption,
                Localizer.ButtonLabelCancel,
                null, list.ToArray());

            // The chosen label is matched against the localized labels, so Cancel matches no
            // branch and does nothing.
            if (result == Localizer.ButtonLabelPhotoUnlike)
            {
                await UnlikePhotoAsync(index);
            }
            else if (result == Localizer.ButtonLabelPhotoLike)
            {
                await LikePhotoAsync(index);
            }
            else if (result == Localizer.ButtonLabelPhotoSave)
            {
                await SavePhotoAsync(index);
            }
            else if (result == Localizer.ButtonLabelPhotoDelete)
            {
                if (await DeletePhotoAsync(index))
                {
                    // Only a confirmed delete refreshes the data and closes the viewer. The
                    // refresh is called without await.
                    UpdateDataFromApi(forceRefresh: true, fullDataRefresh: false, reportDataConnectionErrors: true);
                    BackToGallery();
                }
            }
            else if (result == Localizer.ButtonLabelPhotoBack)
            {
                BackToGallery();
            }
        }


        public void BackToGallery()
        {
            PhotoBrowser.Close();
        }


        /// <summary>
        /// Flips LikedPhoto before the call, so the view changes at once. For example, true becomes
        /// false. If the server reports failure, or an exception is caught, the finally block flips
        /// it back to true.
        /// </summary>
        public async Task UnlikePhotoAsync(int index)
        {
            var recorded = false;
            try
            {
                Photos[index].LikedPhoto = !Photos[index].LikedPhoto;

                var imageAction = new AppImageAction();
                imageAction.ImageID = Photos[index].GetModel().Id;
                imageAction.ConfirmationNumber = Model.Event.ConfirmationNumber;
                imageAction.Comment = "";
                // UNLIKED records an unlike. LikePhotoAsync sends the same action with LIKED.
                imageAction.Like = PhotoLikeStatus.UNLIKED;

                // Only the success flag decides whether the change stays. The message is not used.
                var (success, message) = await _mobileApi.SetAppImageAction(Model.Event.ApiSettings, imageAction);
                recorded = success;
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                // Unexpected errors are reported with the flag false and no dialog, unlike the
                // save, delete and upload paths, which pass true and show a failure dialog.
                App.ReportError(ex, false, "PhotosViewModel.UnlikePhotoAsync()", "(UNEXPECTED EXCEPTION)");
            }
            finally
            {
                // A change the server did not record is taken back.
                if (!recorded)
                    Photos[index].LikedPhoto = !Photos[index].LikedPhoto;
            }
        }


        /// <summary>
        /// Mirrors UnlikePhotoAsync but sends LIKED. LikedPhoto is toggled up front and toggled
        /// back in finally unless the server recorded the action.
        /// </summary>
        public async Task LikePhotoAsync(int index)
        {
            var recorded = false;
            try
            {
                Photos[index].LikedPhoto = !Photos[index].LikedPhoto;

                var imageAction = new AppImageAction();
                imageAction.ImageID = Photos[index].GetModel().Id;
                imageAction.ConfirmationNumber = Model.Event.ConfirmationNumber;
                imageAction.Comment = "";
                imageAction.Like = PhotoLikeStatus.LIKED;

                var (success, message) = await _mobileApi.SetAppImageAction(Model.Event.ApiSettings, imageAction);
                // Left false when an exception is thrown, which is what triggers the rollback in
                // finally.
                recorded = success;
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "PhotosViewModel.LikePhotoAsync()", "(UNEXPECTED EXCEPTION)");
            }
            finally
            {
                // A change the server did not record is taken back.
                if (!recorded)
                    Photos[index].LikedPhoto = !Photos[index].LikedPhoto;
            }
        }


        /// <summary>
        /// Saves through the platform service resolved from DependencyService, passing the photo's
        /// file name and URL. Any exception, network or not, is reported and followed by the
        /// save-failure dialog.
        /// </summary>
        public async Task SavePhotoAsync(int index)
        {
            try
            {
                var photo = Photos[index].GetModel();
                await DependencyService.Get<ISaveImageToDevice>().SaveImageAsync(photo.FileName, photo.ImageUrl);
                await DialogService.DisplayAlert(Localizer.PopupPhotoSaveSuccessTitle, Localizer.PopupPhotoSaveSuccessMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "PhotosViewModel.SavePhotoAsync()", "");
                await DialogService.DisplayAlert(Localizer.PopupPhotoSaveFailTitle, Localizer.PopupPhotoSaveFailMessage, Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// Returns true only when the server reports success. Every other path shows a dialog and
        /// returns false. Photos is not changed here, because ShowEllipsisMenu refreshes from the
        /// API after a true result.
        /// </summary>
        public async Task<bool> DeletePhotoAsync(int index)
        {
            try
            {
                var photo = Photos[index].GetModel();

                var (success, message) = await _mobileApi.DeleteAppImageGallery(Model.Event.ApiSettings, photo.Id);
                if (success)
                {
                    return true;
                }
                // A failure that the server reports gets the same delete-failure dialog as an
                // unexpected exception.
                await DialogService.DisplayAlert(Localizer.PopupPhotoDeleteFailTitle, Localizer.PopupPhotoDeleteFailMessage, Localizer.ButtonLabelOk);
                return false;
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "PhotosViewModel.DeletePhotoAsync()", "(UNEXPECTED EXCEPTION)");
                await DialogService.DisplayAlert(Localizer.PopupPhotoDeleteFailTitle, Localizer.PopupPhotoDeleteFailMessage, Localizer.ButtonLabelOk);
            }
            return false;
        }

        public void ShowPhotoBrowser(PhotoDetailViewModel item)
        {
            // The viewer opens at the photo's position in Photos, the order the browser's list
            // is built in.
            PhotoBrowser.StartIndex = Photos.IndexOf(item);
            // StartIndex must be set before Show so that the viewer opens on the tapped photo.
            PhotoBrowser.Show();
        }


        /// <summary>
        /// Offers picking an existing photo or taking a new one. Cancel matches neither label, so
        /// nothing happens.
        /// </summary>
        public async Task ExecuteAddPhotoAsync()
        {
            string result = await Application.Current.MainPage.DisplayActionSheet(
                Localizer.PopupSelectOption,
                Localizer.ButtonLabelCancel, 
                null,
                new[] {Localizer.ButtonLabelPhotoChooseExisting, Localizer.ButtonLabelPhotoTakeNew});

            if (result == Localizer.ButtonLabelPhotoChooseExisting)
            {
                await SelectPhoto();
            }
            else if (result == Localizer.ButtonLabelPhotoTakeNew)
            {
                await TakePhoto();
            }
        }


        /// <summary>
        /// Storage permission is needed first, and a refusal returns without a message. A device
        /// that cannot pick photos gets the storage-unavailable dialog instead.
        /// </summary>
        public async Task SelectPhoto()
        {
            try
            {
                if (!(await StorageManager.RequestPermission()))
                {
                    return;
                }

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DialogService.DisplayAlert(Localizer.PopupStorageUnavailableTitle, Localizer.PopupStorageUnavailableMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // Scales the image so its longer side is at most 1024 px, encodes it at quality
                // 92, rotates it upright and drops metadata.
                using var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 1024,
                    CompressionQuality = 92,
                    RotateImage = true,
                    SaveMetaData = false
                });

                // A null file means nothing was picked, so the method ends silently.
                if (file == null)
                    return;


                using var stream = file.GetStreamWithImageRotatedForExternalStorage();
                // Rewinds the stream so that CopyTo reads the whole image from its first byte.
                stream.Seek(0, System.IO.SeekOrigin.Begin);

                byte[] imageAsBytes = null;
                using (var ms = new System.IO.MemoryStream())
                {
                    stream.CopyTo(ms);
                    // The bytes are base64-encoded below, which grows the payload by a third:
                    // every 3 bytes become 4 characters, so 900 KB is sent as about 1.2 MB of
                    // text.
                    imageAsBytes = ms.ToArray();
                }

                var success = false;
                if (imageAsBytes != null)
                {
                    // ID 0 goes with a new gallery entry. The owner is the current confirmation
                    // number, and the file name is a fresh GUID name.
                    var galleryImage = new GalleryImageInfo
                    {
                        ID = 0,
                        EventID = Model.Event.EventId,
                        OwnerConfID = Model.Event.ConfirmationNumber,
                        FileName = NewPhotoName,
                        Base64String = Convert.ToBase64String(imageAsBytes)
                    };

                    var (successful, message) = await _mobileApi.SetAppImageGallery(Model.Event.ApiSettings, galleryImage);
                    success = successful;
                }

                if (success)
                {
                    // The list is not changed here, and the new photo is left to the refresh. A
                    // failed upload gets the upload-failure dialog instead.
                    UpdateDataFromApi(forceRefresh: true, fullDataRefresh: false, reportDataConnectionErrors: true);
                }
                else
                {
                    await DialogService.DisplayAlert(Localizer.PopupPhotoUploadFailTitle, Localizer.PopupPhotoUploadFailMessage, Localizer.ButtonLabelOk);
                    return;
                }
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "PhotosViewModel.SelectPhoto()", "(UNEXPECTED EXCEPTION)");
                await DialogService.DisplayAlert(Localizer.PopupPhotoUploadFailTitle, Localizer.PopupPhotoUploadFailMessage, Localizer.ButtonLabelOk);
            }
        }


        /// <summary>
        /// Needs camera permission and then storage permission, and refusing either ends the method
        /// silently. The camera must be available and must support taking photos. After capture, it
        /// follows the same read, encode, upload and refresh steps as SelectPhoto.
        /// </summary>
        public async Task TakePhoto()
        {
            try
            {
                if (!(await CameraManager.RequestPermission()))
                {
                    return;
                }
                if (!(await StorageManager.RequestPermission()))
                {
                    return;
                }


                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DialogService.DisplayAlert(Localizer.PopupCameraUnavailableTitle, Localizer.PopupCameraUnavailableMessage, Localizer.ButtonLabelOk);
                    return;
                }


                // Opens on the rear camera, allows cropping and does not save to the album, with
                // the same size and quality settings as picking.
                using var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = string.IsNullOrWhiteSpace(Model?.Event?.Settings?.EventName) ? App.AppConfig.AppName : Model.Event.Settings.EventName,
                    SaveToAlbum = false,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 1024,
                    CompressionQuality = 92,
                    DefaultCamera = CameraDevice.Rear,
                    RotateImage = true,
                    AllowCropping = true,
                    SaveMetaData = false
                });

                // A null file means no photo was taken, so the method ends silently.
                if (file == null)
                    return;


                using var stream = file.GetStreamWithImageRotatedForExternalStorage();
                // Rewinds the stream so that CopyTo reads the whole image from its first byte.
                stream.Seek(0, System.IO.SeekOrigin.Begin);

                byte[] imageAsBytes = null;
                using (var ms = new System.IO.MemoryStream())
                {
                    stream.CopyTo(ms);
                    imageAsBytes = ms.ToArray();
                }

                var success = false;
                if (imageAsBytes != null)
                {
                    var galleryImage = new GalleryImageInfo
                    {
                        ID = 0,
                        EventID = Model.Event.EventId,
                        OwnerConfID = Model.Event.ConfirmationNumber,
                        FileName = NewPhotoName,
                        Base64String = Convert.ToBase64String(imageAsBytes)
                    };

                    var (successful, message) = await _mobileApi.SetAppImageGallery(Model.Event.ApiSettings, galleryImage);
                    success = successful;
                }

                if (success)
                {
                    // As in SelectPhoto, only a successful upload triggers the refresh, called
                    // without await. Any other outcome shows the upload-failure dialog.
                    UpdateDataFromApi(forceRefresh: true, fullDataRefresh: false, reportDataConnectionErrors: true);
                }
                else
                {
                    await DialogService.DisplayAlert(Localizer.PopupPhotoUploadFailTitle, Localizer.PopupPhotoUploadFailMessage, Localizer.ButtonLabelOk);
                    return;
                }
            }
            catch (OperationCanceledException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "PhotosViewModel.TakePhoto()", "(UNEXPECTED EXCEPTION)");
                await DialogService.DisplayAlert(Localizer.PopupPhotoUploadFailTitle, Localizer.PopupPhotoUploadFailMessage, Localizer.ButtonLabelOk);
            }
        }

    }
}
