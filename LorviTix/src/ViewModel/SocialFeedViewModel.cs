/*
 * Runs a social feed page. It builds a newest-first list of post view models from the model's
 * history and keeps a draft post for the current user, with text and an optional photo. The draft
 * is sent through a SocialHub as camel-cased JSON. Init must run before the feed is used, because
 * it stamps the draft with the user's identity, which every SocialPostViewModel then receives.
 * While the page is visible, updates from EventViewModel.Current.OnUpdatePost add, change or
 * remove entries in Posts on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using LorviTix.Model;
using LorviTix.Api;
using Xamarin.Forms;
using System.Linq;
using System.Windows.Input;
using System.IO;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LorviTix.ViewModel {
	public class SocialFeedViewModel : DataUpdatePageViewModelBase<SocialFeedModel> {

		private ObservableCollection<SocialPostViewModel> _posts = new ObservableCollection<SocialPostViewModel>();
		public ObservableCollection<SocialPostViewModel> Posts {
            get { return _posts; }
            set {
                if (Equals(Posts, value)) { return; }
                _posts = value;
                RaisePropertyChanged(nameof(Posts));
            }
        }

        /// <summary>
        /// Admins get false. For other users, PostPermissions is indexed by the registration
        /// category cast to int, so a category outside the array throws.
        /// </summary>
        public bool CanPost {
            get {
                return !Model.Event.IsAdmin && Model.PostPermissions[(int)Model.Event.UserProfile.RegCategory];
            }
        }

		public bool HasPostText {
			get { return !string.IsNullOrWhiteSpace(NewPostMessage); }
		}

		/// <summary>
		/// Proxies NewPost.Message. The setter also raises HasPostText so that controls bound to it
		/// re-evaluate.
		/// </summary>
		public string NewPostMessage {
			get { return NewPost.Message; }
			set {
                if (string.Equals(NewPostMessage, value, StringComparison.Ordinal)) { return; }
				NewPost.Message = value;
				RaisePropertyChanged(nameof(HasPostText));
				RaisePropertyChanged(nameof(NewPostMessage));
			}
		}

		private SocialPostModel _newPost = new SocialPostModel();
		/// <summary>
		/// Replacing the whole draft also raises the message and text flags that are derived from
		/// it.
		/// </summary>
		public SocialPostModel NewPost {
            get { return _newPost; }
            set {
                if (Equals(_newPost, value)) { return; }
                _newPost = value;
				RaisePropertyChanged(nameof(NewPostMessage));
				RaisePropertyChanged(nameof(HasPostText));
				RaisePropertyChanged(nameof(NewPost));
            }
        }

		private ImageSource _newPostPhoto = null;
		public ImageSource NewPostPhoto {
            get { return _newPostPhoto; }
            set {
                if (Equals(_newPostPhoto, value)) { return; }
                _newPostPhoto = value;
				RaisePropertyChanged(nameof(IsPhotoPost));
				RaisePropertyChanged(nameof(NewPostPhoto));
            }
        }
		/// <summary>
		/// Follows the preview image, not NewPost.Photo, so the two must be set and cleared
		/// together.
		/// </summary>
		public bool IsPhotoPost => (NewPostPhoto != null);

		public SocialFeedViewModel(ISocialHub socialHub) : base(true) {
			// The cast uses as, so an ISocialHub that is not a SocialHub leaves _socialHub null.
			_socialHub = socialHub as SocialHub;
		} 

		private SocialHub _socialHub = null;
		/// <summary>
		/// Compared against the Base64 string length, not the raw bytes. 99500 characters is about
		/// 74,625 bytes of image (99500 × 3 / 4).
		/// </summary>
		private const int MAX_SOCIAL_POST_SIZE = 99500;

		public override void Init(object initData) {
			base.Init(initData);
			// The draft's UserId and UserName are set before UpdatePosts because each post view
			// model is constructed with them.
			NewPost.UserId = Model.Event.ConfirmationNumber;
			NewPost.UserName = Model.Event.UserProfile.ProfileName;
			UpdatePosts();
		}

		/// <summary>
		/// Clears and refills the same collection instead of replacing it. Deleted posts are
		/// skipped and the newest TimeStamp comes first. A post whose view model constructor throws
		/// is reported with its Id and left out, while the remaining posts still load.
		/// </summary>
		private void UpdatePosts() {
			Posts.Clear();
			var socialPosts = Model.History.Items
				.Where(p => !p.IsDeleted)
				.OrderByDescending(q => q.TimeStamp);
			foreach (var post in socialPosts) {
				try {
					Posts.Add(new SocialPostViewModel(post, _socialHub, NewPost.UserId, NewPost.UserName,
						Model.Event.EventId, Model.Event.IsAdmin, Model.PostPermissions[(int)Model.Event.UserProfile.RegCategory])
					);
				} catch (Exception e) {
					App.ReportError(e, false, nameof(SocialFeedViewModel)+"."+nameof(UpdatePosts)+"()", post.Id);
				}
			}
		}

		protected override void ViewIsAppearing(object sender, EventArgs e) {
			base.ViewIsAppearing(sender, e);
			// The handler is attached only while the page is visible. The matching removal in
			// ViewIsDisappearing keeps handlers from stacking up when the page appears again.
			EventViewModel.Current.OnUpdatePost += OnUpdatePost;
		}

		protected override void ViewIsDisappearing(object sender, EventArgs e) {
			base.ViewIsDisappearing(sender, e);
			EventViewModel.Current.OnUpdatePost -= OnUpdatePost;
		}

		protected override async Task OnDataUpdated() {
			// Refreshes only the background bindings and does not rebuild Posts.
			RaisePropertyChanged(nameof(ShowBackgroundImage));
			RaisePropertyChanged(nameof(BackgroundImage));
			await Task.Delay(0);
		}

		/// <summary>
		/// The command is created on first access and cached in _submitPostCommand.
		/// </summary>
		public ICommand SubmitPostCommand => _submitPostCommand ?? (_submitPostCommand = new Command(async () => { await SubmitPostAsync(); }));
		ICommand _submitPostCommand;
		public async Task SubmitPostAsync() {
			try {
				// A blank message ends the submit, so a photo cannot be posted without text.
				if (string.IsNullOrWhiteSpace(NewPost.Message)) { return; }

				// Ensure post photo size compatbility with SignalR before sending
				if ((NewPost.Photo != null) && (NewPost.Photo.Length > MAX_SOCIAL_POST_SIZE)) {
					// An oversized photo only triggers the alert, and the draft is kept so the
					// user can change it.
					await DialogService.DisplayAlert(Localizer.PopupSocialFeedImageSizeTitle, Localizer.PopupSocialFeedImageSizeMessage, Localizer.ButtonLabelOk);
					return;
				}

				// Each send gets a fresh Id and a UTC timestamp.
				NewPost.Id = Guid.NewGuid().ToString();
				NewPost.TimeStamp = DateTime.UtcNow;
				JsonSerializerSettings settings = new JsonSerializerSettings() {
					ContractResolver = new CamelCasePropertyNamesContractResolver()
				};
				await _socialHub.NewPost(Model.Event.EventId, JsonConvert.SerializeObject(NewPost, settings));
				// This runs only after the hub call completes. If the call throws, the draft
				// survives and the error is reported. Clearing through NewPost directly bypasses
				// the NewPostMessage setter, which is why the notifications below are raised by
				// hand. UserId and UserName are kept for the next post.
				NewPost.Message = string.Empty;
				NewPost.Photo = string.Empty;
				NewPostPhoto = null;
				RaisePropertyChanged(nameof(NewPost));
				RaisePropertyChanged(nameof(NewPostMessage));
				RaisePropertyChanged(nameof(HasPostText));
				RaisePropertyChanged(nameof(IsPhotoPost));
			} catch (Exception e) {
				App.ReportError(e, false, nameof(SocialFeedViewModel)+"."+nameof(SubmitPostAsync)+"()", "(UNEXPECTED EXCEPTION)");
			}

		}

		public ICommand AddPhotoCommand => _addPhotoCommand ?? (_addPhotoCommand = new Command(async () => await ExecuteAddPhotoAsync()));
		ICommand _addPhotoCommand;
		public async Task ExecuteAddPhotoAsync() {
			string result = await Application.Current.MainPage.DisplayActionSheet(
				Localizer.PopupSelectOption,
				Localizer.ButtonLabelCancel,
				null,
				Localizer.ButtonLabelPhotoChooseExisting,
				Localizer.ButtonLabelPhotoTakeNew);
			// The choice is matched against the localized labels. Cancel or a dismissed sheet
			// matches neither, and nothing happens.
			if (result == Localizer.ButtonLabelPhotoChooseExisting) {
				await SelectPhoto();
			} else if (result == Localizer.ButtonLabelPhotoTakeNew) {
				await TakePhoto();
			}
		}

		public async Task SelectPhoto() {
			try {
				// Picking needs storage permission only. If permission is refused, the method
				// returns silently.
				if (!await StorageManager.RequestPermission()) { return; }

				if (!CrossMedia.Current.IsPickPhotoSupported) {
					await DialogService.DisplayAlert(Localizer.PopupStorageUnavailableTitle, Localizer.PopupStorageUnavailableMessage, Localizer.ButtonLabelOk);
					return;
				}
				using MediaFile imageFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions {
					PhotoSize = PhotoSize.MaxWidthHeight,
					MaxWidthHeight = 400,
					CompressionQuality = 92,
					RotateImage = true,
					SaveMetaData = false
				});
				// A null file ends the method without touching the draft.
				if (imageFile == null) { return; }

				using Stream stream = imageFile.GetStreamWithImageRotatedForExternalStorage();
				// The stream is rewound before copying so that the full image is read.
				stream.Seek(0, SeekOrigin.Begin);
				byte[] photoImageData = null;
				using(MemoryStream ms = new MemoryStream()) {
					stream.CopyTo(ms);
					photoImageData = ms.ToArray();
				}
				if (photoImageData != null) {
					// The same bytes feed both the Base64 payload and the preview. FromStream's
					// factory creates a new MemoryStream on each call, so the preview can be
					// reloaded.
					NewPost.Photo = System.Convert.ToBase64String(photoImageData);
					NewPostPhoto = ImageSource.FromStream(() => new MemoryStream(photoImageData));
                    RaisePropertyChanged(nameof(IsPhotoPost));
				}
			} catch (Exception e) {
				App.ReportError(e, true, nameof(SocialFeedViewModel)+"."+nameof(SelectPhoto)+"()", "(UNEXPECTED EXCEPTION)");
			}
		}

		public async Task TakePhoto() {
			try {
				// Taking a photo needs both camera and storage permission, and each refusal
				// returns silently.
				if (!await CameraManager.RequestPermission()) { return; }
				if (!await StorageManager.RequestPermission()) { return; }
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) {
					await DialogService.DisplayAlert(Localizer.PopupCameraUnavailableTitle, Localizer.PopupCameraUnavailableMessage, Localizer.ButtonLabelOk);
					return;
				}
				using MediaFile imageFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions {
					Directory = string.IsNullOrWhiteSpace(Model?.Event?.Settings?.EventName) ? App.AppConfig.AppName : Model.Event.Settings.EventName,
					SaveToAlbum = false,
					PhotoSize = PhotoSize.MaxWidthHeight,
					MaxWidthHeight = 400,
					CompressionQuality = 92,
					DefaultCamera = CameraDevice.Rear,
					RotateImage = true,
					AllowCropping = true,
					SaveMetaData = false
				});
                if (imageFile != null) {
                    using Stream stream = imageFile.GetStreamWithImageRotatedForExternalStorage();
                    stream.Seek(0, SeekOrigin.Begin);
                    byte[] photoImageData = null;
                    using (MemoryStream ms = new MemoryStream()) {
                        stream.CopyTo(ms);
                        photoImageData = ms.ToArray();
                    }
                    if (photoImageData != null) {
                        NewPost.Photo = System.Convert.ToBase64String(photoImageData);
                        NewPostPhoto = ImageSource.FromStream(() => new MemoryStream(photoImageData));
                        RaisePropertyChanged(nameof(IsPhotoPost));
                    }
                }
			} catch (Exception e) {
				App.ReportError(e, true, nameof(SocialFeedViewModel)+"."+nameof(TakePhoto)+"()", "(UNEXPECTED EXCEPTION)");
			}
		}

        private void OnUpdatePost(object sender, UpdatePostEventArgs e) {
            // Updates are applied on the main thread because Posts is bound to the UI.
            Device.BeginInvokeOnMainThread(() => {
                if (e?.Post == null) { return; }
                // Posts are matched by Id. An unknown post that is not deleted is inserted at
                // index 0, which keeps the list newest-first.
                var post = Posts.Where(p => p.Id == e.Post.Id).FirstOrDefault();
                if (post == null) {
                    // Add if not found and it is not deleted
                    if (!e.Post.IsDeleted) {
                        var newSocialPost = new SocialPostViewModel(e.Post, _socialHub, NewPost.UserId, NewPost.UserName,
                            Model.Event.EventId, Model.Event.IsAdmin, Model.PostPermissions[(int)Model.Event.UserProfile.RegCategory]);
                        Posts.Insert(0, newSocialPost);
                    }
                } else {
                    // Post found, so update or delete
                    if (post.UpdateId != e.Post.UpdateId) {
                        if (!e.Post.IsDeleted) {
                            post.UpdateModel(e.Post);
                        } else {
                            Posts.Remove(post);
                        }
                    }
                }
                // Posts is raised after every event, even when nothing changed.
                RaisePropertyChanged(nameof(Posts));
            });
        }

    }
}
