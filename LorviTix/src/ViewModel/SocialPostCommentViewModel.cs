/*
 * Represents one comment under a social-feed post. The constructor captures the comment, the hub
 * that carries requests to the server, and the viewer's event id, confirmation number, parent post
 * id and admin flag. It then resolves the comment author's profile once. When no profile is found,
 * the name and id fall back to values built from the comment's user name and the image is null.
 * Deletion is sent through the hub; a failure is only reported.
 */
namespace LorviTix.ViewModel
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Newtonsoft.Json;
    using LorviTix.Model;
    using Xamarin.Forms;

    public class SocialPostCommentViewModel : ViewModelBase
    {
        #region Constructors

        public SocialPostCommentViewModel(SocialPostCommentModel model, SocialHub socialHub, int eventId, string confirmationNumber, string postId, bool isAdmin)
            : base()
        {
            _model = model;
            _socialHub = socialHub;
            _eventId = eventId;
            _confirmationNumber = confirmationNumber;
            _postId = postId;
            _isAdmin = isAdmin;
            // The lookup happens only here, so a profile that becomes available later is not
            // picked up by this instance.
            _userProfile = EventViewModel.Current.GetProfile(_model.ConfirmationNumber);
            _postUserName = _model.UserName;
            _postUserId = EventViewModel.CreateProfileId(_model.UserName);
        }


        #endregion

        #region Object Properties

        public string Id => _model.Id;
        public string ProfileName => _userProfile?.ProfileName ?? _postUserName;
        public string ProfileId => _userProfile?.ProfileId ?? _postUserId;
        public ImageSource ProfileImage => _userProfile?.ProfileImage ?? null;
        public string Comment => _model.Comment;
        /// <summary>
        /// Deletion is allowed when the comment's confirmation number equals the viewer's, or when
        /// the viewer is an admin.
        /// </summary>
        public bool CanDelete => _model.ConfirmationNumber == _confirmationNumber || _isAdmin;

        #endregion

        #region Private Members

        private SocialPostCommentModel _model;
        private SocialHub _socialHub;
        private int _eventId;
        private string _confirmationNumber;
        private string _postId;
        private bool _isAdmin;
        private IProfilePageModelBase _userProfile;
        private string _postUserName;
        private string _postUserId;

        #endregion

        #region Commands

        private ICommand _deleteCommentCommand;
        private ICommand _navigateToProfileCommand;

        public ICommand DeleteCommentCommand => _deleteCommentCommand ?? (_deleteCommentCommand = new Command(async () => await DeleteCommentAsync()));

        /// <summary>
        /// The stored profile is passed as is, and it may be null when no profile was found.
        /// </summary>
        public ICommand NavigateToProfileCommand => _navigateToProfileCommand ?? (_navigateToProfileCommand = new Command(() => EventMenuViewModel.Current.NavigateToProfile(_userProfile)));

        #endregion

        #region Command Methods

        public async Task DeleteCommentAsync()
        {
            try
            {
                // No local state changes here; the removal is only sent to the hub, and any
                // exception is reported and swallowed.
                await _socialHub.RemoveComment(_eventId, _postId, _model.Id);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "SocialPostCommentViewModel.DeleteCommentAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        #endregion
    }
}
