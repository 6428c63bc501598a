/*
 * Shows one photo and lets the user like or unlike it. The display properties read straight from
 * the PhotoModel, and LikedPhoto writes through to it. The thumbs-up command passes a view model
 * to RefreshThumbsUpIconsAsync. That method updates the like state right away, sends it through
 * IMobileApi, and puts it back when the server doesn't confirm.
 */
namespace LorviTix.ViewModel
{
    using LorviTix.Api.Dto;
    using LorviTix.Model;
    using Xamarin.Forms;
    using LorviTix.Api;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Input;


    public class PhotoDetailViewModel : PageViewModelBase<PhotoModel>
    {
        /// <summary>
        /// Injected through the constructor and used only to send the like action.
        /// </summary>
        private IMobileApi _mobileApi;


        #region Constructors

        public PhotoDetailViewModel(IMobileApi mobileApi)
            : base()
        {
            _mobileApi = mobileApi;
        }

        #endregion

        #region Page View Model Members

        /// <summary>
        /// The page has an empty name.
        /// </summary>
        public override string PageName => string.Empty;

        #endregion

        #region Object Properties

        public string PhotoUrl => Model.ImageUrl;

        public bool IsLikeEnabled => Model.Parent.IsLikeEnabled;

        public FontIconViewModel LikeIcon => LikedPhoto ? Icon.Like : Icon.NoLike;
        
        /// <summary>
        /// The like state lives on the model, so it survives this view model being rebuilt.
        /// Changing it also raises LikeIcon so the icon follows.
        /// </summary>
        public bool LikedPhoto { 
            get { return Model.LikedPhoto; }

            set
            {
                // Setting the same value does nothing, so a repeated set raises no extra
                // notifications.
                if(LikedPhoto == value)
                    return;

                Model.LikedPhoto = value;
                // LikeIcon is computed from LikedPhoto, so it must be raised here for the icon to
                // change.
                RaisePropertyChanged(nameof(LikeIcon));
                RaisePropertyChanged(nameof(LikedPhoto));
            }

        }

        public string OwnerConfirmationNumber => Model.OwnerConfirmationNumber;

        #endregion

        #region Commands

        private ICommand _thumbsUpTappedCommand;

        /// <summary>
        /// The command parameter is the bound view model. If it is null, the method returns without
        /// doing anything.
        /// </summary>
        public ICommand ThumbsUpTappedCommand => _thumbsUpTappedCommand ?? (_thumbsUpTappedCommand = new Command<PhotoDetailViewModel>(async (item) => await RefreshThumbsUpIconsAsync(item)));

        /// <summary>
        /// Flips the local like state first, then sends the new state to the server with Like 1 for
        /// liked and 0 for unliked. If the call fails, the local state is flipped back. The event
        /// and confirmation number come from this view model's own model, not from the item passed
        /// in.
        /// </summary>
        public async Task RefreshThumbsUpIconsAsync(PhotoDetailViewModel item)
        {
            // This starts false, so any path that doesn't reach a successful call leaves it false
            // and triggers the revert in finally.
            var recorded = false;
            try
            {
                if (item is null)
                    return;
                AppImageAction imageAction = new AppImageAction();

                if(item.LikedPhoto == true)
                {
                    item.LikedPhoto = false;
                    imageAction.ImageID = item.Model.Id;
                    imageAction.ConfirmationNumber = Model.Event.ConfirmationNumber;
                    imageAction.Comment = "";
                    imageAction.Like = PhotoLikeStatus.UNLIKED;
                    // The first element of the returned tuple decides whether the new state is
                    // kept. For example, false here turns the liked photo back to unliked in
                    // finally.
                    recorded = (await _mobileApi.SetAppImageAction(Model.Event.ApiSettings, imageAction)).Item1;
                }
                else
                {
                    item.LikedPhoto = true;
                    imageAction.ImageID = item.Model.Id;
                    imageAction.ConfirmationNumber = Model.Event.ConfirmationNumber;
                    imageAction.Comment = "";
                    imageAction.Like = PhotoLikeStatus.LIKED;
                    recorded = (await _mobileApi.SetAppImageAction(Model.Event.ApiSettings, imageAction)).Item1;
                }
            }
            catch(OperationCanceledException)
            {
                // A timeout shows an alert. The like state is reverted only after this awaited
                // alert finishes, because finally runs after the catch.
                await base.DialogService.DisplayAlert(base.Localizer.PopupNetworkTimeoutTitle,
                                                      base.Localizer.PopupNetworkTimeoutMessage,
                                                      base.Localizer.ButtonLabelOk);
                return;

            }
            catch (HttpRequestException)
            {
                await base.DialogService.DisplayAlert(base.Localizer.PopupNetworkNoConnectionTitle,
                                                       base.Localizer.PopupNetworkNoConnectionMessage,
                                                       base.Localizer.ButtonLabelOk);
                return;

            }
            catch (Exception ex)
            {
                // Unexpected errors are reported without an alert, and the finally block still
                // reverts the local state.
                App.ReportError(ex, false, "PhotoDetailViewModel.RefreshThumbsUpIconsAsync()", "(UNEXPECTED EXCEPTION)");
                return;

            }
            finally
            {
                // On the early null return, item is null and nothing is flipped.
                if (item != null && !recorded)
                    item.LikedPhoto = !item.LikedPhoto;
            }

        }

        #endregion


    }
}
