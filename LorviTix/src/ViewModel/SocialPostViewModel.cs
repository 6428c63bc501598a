/*
 * Backs one post in the event's social feed. UpdateModel is the entry point for server data: the
 * constructor calls it, and it can be called again with a newer copy of the post. Each call
 * recomputes the viewer-specific liked, commented and flagged state, rebuilds the comment view
 * models, raises the count notifications and refreshes the photo. The tap commands only send like,
 * flag, delete and comment requests to the SocialHub and set none of that state themselves. The
 * viewer is identified by the confirmation number passed in; admins see flag counts but cannot
 * post.
 */
namespace LorviTix.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Newtonsoft.Json;
    using LorviTix.Model;

    public class SocialPostViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// All fields must be assigned before UpdateModel runs, because it reads the confirmation
        /// number, admin flag, hub and event id.
        /// </summary>
        public SocialPostViewModel(SocialPostModel model, SocialHub socialHub, string confirmationNumber, string userName, int eventId, bool isAdmin, bool canPost)
            : base()
        {
            _socialHub = socialHub;
            _confirmationNumber = confirmationNumber;
            _userName = userName;
            _eventId = eventId;
            _isAdmin = isAdmin;
            _canPost = canPost;
            UpdateModel(model);
        }

        #endregion

        #region Object Properties

        public string Id => _model.Id;
        public int UpdateId => _model.UpdateId;
        public string ProfileName => _userProfile?.ProfileName ?? _postUserName;
        public string ProfileId => _userProfile?.ProfileId ?? _postUserId;
        public ImageSource ProfileImage => _userProfile?.ProfileImage ?? null;
        public DateTime TimeStamp => _model.TimeStamp;
        public string Message => _model.Message;
        public bool IsMessagePost => !string.IsNullOrWhiteSpace(Message);
        /// <summary>
        /// The post's UserId is compared with the viewer's confirmation number, so a post
        /// identifies its author by confirmation number; admins may delete any post.
        /// </summary>
        public bool CanDelete => _model.UserId == _confirmationNumber || _isAdmin;

        private ImageSource _photo;
        public ImageSource Photo
        {
            get { return _photo; }
            set
            {
                if (Object.Equals(_photo, value)) return;
                _photo = value;
                RaisePropertyChanged(nameof(IsPhotoPost));
                RaisePropertyChanged(nameof(Photo));
            }
        }

        /// <summary>
        /// True whenever Photo is non-null; the "is object" pattern is a null test.
        /// </summary>
        public bool IsPhotoPost => Photo is object;

        private ObservableCollection<SocialPostCommentViewModel> _comments = new ObservableCollection<SocialPostCommentViewModel>();
        public ObservableCollection<SocialPostCommentViewModel> Comments
        {
            get { return _comments; }
            set
            {
                if (Object.Equals(_comments, value)) return;
                _comments = value;
                RaisePropertyChanged(nameof(Comments));
            }
        }

        private bool _showComments;
        public bool ShowComments
        {
            get { return _showComments; }
            set
            {
                if (_showComments == value) return;
                _showComments = value;
                RaisePropertyChanged(nameof(ShowComments));
            }
        }

        public FontIconViewModel LikeIcon => LikedPost ? Icon.Like : Icon.NoLike;

        /// <summary>
        /// A post with comments always shows SeeComments. Without comments, a viewer who can post
        /// sees AddComment and anyone else sees NoComments; for example, an admin on an empty post
        /// sees NoComments because CanPost is false for admins.
        /// </summary>
        public FontIconViewModel CommentIcon
        {
            get
            {
                if (!HasComments)
                {
                    if (!CanPost) return Icon.NoComments;

                    return Icon.AddComment;
                }
                else return Icon.SeeComments;
            }
        }

        public FontIconViewModel CommentIconFamily => CommentedPost ? Icon.SeeComments : Icon.AddComment;

        public FontIconViewModel FlagIcon => FlaggedPost ? Icon.Flag : Icon.NoFlag;

        /// <summary>
        /// A null or empty list renders as an empty string instead of "0"; three likes render as
        /// "3". FlagCount additionally stays empty unless the viewer is an admin.
        /// </summary>
        public string LikeCount => ((_model.Likes is object) && (_model.Likes.Count() > 0)) ? _model.Likes.Count.ToString() : string.Empty;

        public string CommentCount => ((_model.Comments is object) && (_model.Comments.Count() > 0)) ? _model.Comments.Count.ToString() : string.Empty;

        public string FlagCount => ((_model.Flags is object) && (_model.Flags.Count() > 0) && (_isAdmin)) ? _model.Flags.Count.ToString() : string.Empty;

        private bool _likedPost;
        public bool LikedPost
        {
            get
            {
                return _likedPost;
            }

            set
            {
                if (_likedPost == value) return;
                _likedPost = value;

                RaisePropertyChanged(nameof(LikedPost));
                RaisePropertyChanged(nameof(LikeIcon));
                RaisePropertyChanged(nameof(LikeCount));
            }
        }

        private bool _hasComments;
        public bool HasComments
        {
            get
            {
                return _hasComments;
            }

            set
            {
                if (_hasComments == value) return;
                _hasComments = value;

                RaisePropertyChanged(nameof(CommentIcon));
                RaisePropertyChanged(nameof(HasComments));
            }
        }

        private bool _commentedPost;
        public bool CommentedPost
        {
            get
            {
                return _commentedPost;
            }

            set
            {
                if (_commentedPost == value) return;
                _commentedPost = value;

                RaisePropertyChanged(nameof(CommentIconFamily));
                RaisePropertyChanged(nameof(CommentedPost));
                RaisePropertyChanged(nameof(LikeIcon));
                RaisePropertyChanged(nameof(LikeCount));
            }
        }

        private bool _flaggedPost;
        public bool FlaggedPost
        {
            get
            {
                return _flaggedPost;
            }

            set
            {
                if (_flaggedPost == value) return;
                _flaggedPost = value;

                RaisePropertyChanged(nameof(FlaggedPost));
                RaisePropertyChanged(nameof(FlagIcon));
            }
        }

        public bool IsFlagCountVisible => _isAdmin;

        /// <summary>
        /// Admins never count as posters, even when posting is enabled, so the like, flag and
        /// comment actions return early for them.
        /// </summary>
        public bool CanPost => !_isAdmin && _canPost;

        public bool HasCommentText => !string.IsNullOrWhiteSpace(CommentText);

        /// <summary>
        /// The public setter compares against the current value and writes through the private
        /// _commentText property into _enteredCommentText. Both setters raise CommentText and
        /// HasCommentText, so one change notifies each of them twice.
        /// </summary>
        public string CommentText
        {
            get { return _commentText; }
            set
            {
                if (string.Equals(CommentText, value, StringComparison.Ordinal)) return;
                _commentText = value;

                RaisePropertyChanged(nameof(HasCommentText));
                RaisePropertyChanged(nameof(CommentText));
            }
        }

        private string _commentText
        {
            get { return _enteredCommentText; }
            set
            {
                if (string.Equals(_enteredCommentText, value, StringComparison.Ordinal)) return;
                _enteredCommentText = value;

                RaisePropertyChanged(nameof(CommentText));
                RaisePropertyChanged(nameof(HasCommentText));

                RaisePropertyChanged(nameof(_commentText));
            }
        }

        #endregion

        #region Private Members

        private SocialPostModel _model;
        private SocialHub _socialHub;
        private string _confirmationNumber;
        private string _userName;
        private int _eventId;
        private bool _isAdmin;
        private bool _canPost;
        private IProfilePageModelBase _userProfile;
        private string _postUserName;
        private string _postUserId;
        private string _enteredCommentText;

        /// <summary>
        /// Replaces the model and resolves the author's profile again by UserId; name and id fall
        /// back to values built from UserName when no profile is found.
        /// </summary>
        public void UpdateModel(SocialPostModel model)
        {
            _model = model;
            _userProfile = EventViewModel.Current.GetProfile(_model.UserId);
            _postUserName = _model.UserName;
            _postUserId = EventViewModel.CreateProfileId(_model.UserName);

            LikedPost = (_model.Likes is object) && _model.Likes.Contains(_confirmationNumber);
            HasComments = (_model.Comments is object) && (_model.Comments.Count > 0);
            CommentedPost = (_model.Comments is object) && _model.Comments.Any(p => p.ConfirmationNumber == _confirmationNumber);
            // A regular viewer counts as flagged only when their own confirmation number is in
            // Flags. An admin counts as flagged whenever any flag exists: with Flags holding only
            // another user's number, the result is true for an admin and false otherwise.
            FlaggedPost = (_model.Flags is object) && ((_model.Flags.Contains(_confirmationNumber)) || (_isAdmin && (_model.Flags.Count > 0)));

            // The existing collection instance is cleared and refilled instead of replaced, so
            // anything bound to Comments sees Clear and Add events. Each child receives this
            // post's Id as its parent post.
            Comments.Clear();
            if (_model.Comments is object)
            {
                foreach (SocialPostCommentModel comment in _model.Comments)
                {
                    Comments.Add(new SocialPostCommentViewModel(comment, _socialHub, _eventId, _confirmationNumber, _model.Id, _isAdmin));
                }
            }

            // The counts are computed getters with no setters, so they must be raised explicitly
            // after the model swap.
            RaisePropertyChanged(nameof(CommentCount));
            RaisePropertyChanged(nameof(LikeCount));
            RaisePropertyChanged(nameof(FlagCount));

            UpdatePhoto();

            RaisePropertyChanged(nameof(UpdateModel));
        }

        #endregion

        #region Commands

        private ICommand _likeTappedCommand;
        private ICommand _commentTappedCommand;
        private ICommand _flagTappedCommand;
        private ICommand _deleteTappedCommand;
        private ICommand _addCommentCommand;
        private ICommand _navigateToProfileCommand;

        public ICommand LikeTappedCommand => _likeTappedCommand ?? (_likeTappedCommand = new Command(async () => await LikeTappedAsync()));
        public ICommand CommentTappedCommand => _commentTappedCommand ?? (_commentTappedCommand = new Command(async () => await CommentTappedAsync()));
        public ICommand FlagTappedCommand => _flagTappedCommand ?? (_flagTappedCommand = new Command(async () => await FlagTappedAsync()));
        public ICommand DeleteTappedCommand => _deleteTappedCommand ?? (_deleteTappedCommand = new Command(async () => await DeleteTappedAsync()));
        public ICommand AddCommentCommand => _addCommentCommand ?? (_addCommentCommand = new Command(async () => await AddCommentAsync()));

        public ICommand NavigateToProfileCommand => _navigateToProfileCommand ?? (_navigateToProfileCommand = new Command(() => EventMenuViewModel.Current.NavigateToProfile(_userProfile)));

        #endregion

        #region Command Methods

        public async Task LikeTappedAsync()
        {
            try
            {
                // Which request is sent depends on the current LikedPost: LikePost when not liked,
                // otherwise UnlikePost. LikedPost itself only changes through the next
                // UpdateModel.
                if (!CanPost) return;

                if (!LikedPost)
                {
                    await _socialHub.LikePost(_eventId, _model.Id, _confirmationNumber);
                }
                else
                {
                    await _socialHub.UnlikePost(_eventId, _model.Id, _confirmationNumber);
                }
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostViewModel.LikeTappedAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        public async Task CommentTappedAsync()
        {
            try
            {
                // The toggle runs when the viewer can post or the post already has at least one
                // comment. For example, an admin tapping on a post with no comments gets nothing.
                // Task.Delay(0) completes immediately, so the toggle takes effect synchronously.
                if (!(CanPost || !string.IsNullOrWhiteSpace(CommentCount))) return;

                ShowComments = !ShowComments;
                await Task.Delay(0);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostViewModel.CommentTappedAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        public async Task FlagTappedAsync()
        {
            try
            {
                if (!CanPost) return;

                // DisplayAlert with confirm and deny buttons returns true only on confirm, and
                // only then is the flag or unflag request sent. The branch follows FlaggedPost,
                // which for an admin can be true without their own flag; admins return earlier
                // because CanPost is false for them.
                if (!FlaggedPost)
                {
                    if (await DialogService.DisplayAlert(LorviTix.Localizer.Instance.PopupSocialFeedFlagTitle, LorviTix.Localizer.Instance.PopupSocialFeedAddFlagMessage, LorviTix.Localizer.Instance.ButtonLabelConfirm, LorviTix.Localizer.Instance.ButtonLabelDeny))
                    {
                        await _socialHub.FlagPost(_eventId, _model.Id, _confirmationNumber);
                    }
                }
                else
                {
                    if (await DialogService.DisplayAlert(LorviTix.Localizer.Instance.PopupSocialFeedFlagTitle, LorviTix.Localizer.Instance.PopupSocialFeedRemoveFlagMessage, LorviTix.Localizer.Instance.ButtonLabelConfirm, LorviTix.Localizer.Instance.ButtonLabelDeny))
                    {
                        await _socialHub.UnflagPost(_eventId, _model.Id, _confirmationNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostViewModel.FlagTappedAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        public async Task DeleteTappedAsync()
        {
            try
            {
                // The confirmation dialog must return true before the hub is asked to delete the
                // post by its id.
                if (await DialogService.DisplayAlert(LorviTix.Localizer.Instance.PopupSocialFeedDeletePostTitle, LorviTix.Localizer.Instance.PopupSocialFeedDeletePostMessage, LorviTix.Localizer.Instance.ButtonLabelConfirm, LorviTix.Localizer.Instance.ButtonLabelDeny))
                {
                    await _socialHub.DeletePost(_eventId, _model.Id);
                }
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostViewModel.DeleteTappedAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        public async Task AddCommentAsync()
        {
            try
            {
                if (!CanPost) return;
                if (string.IsNullOrWhiteSpace(CommentText)) return;

                // The comment is built on the client with a new GUID id, the viewer's confirmation
                // number and user name, then serialized to JSON for the hub.
                SocialPostCommentModel comment = new SocialPostCommentModel()
                {
                    Id = Guid.NewGuid().ToString(),
                    ConfirmationNumber = _confirmationNumber,
                    UserName = _userName,
                    Comment = CommentText
                };

                await _socialHub.AddComment(_eventId, _model.Id, JsonConvert.SerializeObject(comment));

                // The text is cleared only after AddComment completes. If the call throws, the
                // typed text remains for another attempt.
                CommentText = string.Empty;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostViewModel.AddCommentAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        #endregion

        #region Photo Methods

        /// <summary>
        /// A post without photo data keeps whatever Photo it already had. The stream factory
        /// decodes the base64 of the photo it was made for again each time the image is loaded.
        /// </summary>
        private void UpdatePhoto()
        {
            if (!string.IsNullOrWhiteSpace(_model.Photo))
            {
                var photo = _model.Photo;
                Photo = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(photo)));
            }

            // Both notifications are raised even when Photo was not reassigned, so listeners
            // re-read the photo after every model update.
            RaisePropertyChanged(nameof(Photo));
            RaisePropertyChanged(nameof(IsPhotoPost));
        }

        #endregion
    }
}
