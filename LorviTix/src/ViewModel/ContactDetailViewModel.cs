/*
 * Holds what person and company detail pages share: an image that toggles size, launching a
 * website, e-mail or chat, and list behaviour that each subclass defines. Each launch sets an
 * IsNavigating flag for the page to bind to and clears it on failure; ViewIsAppearing clears all
 * three when the page shows again. Subclasses supply the event, the e-mail, the chat category and
 * the chat user. Starting a chat builds a two-person ChatDetailModel, places it on
 * EventViewModel.Current and opens the event's chat page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Base for the detail pages of people and companies that can be reached from the app: their
    /// image, their web site and e-mail, and a chat with them.
    /// </summary>
    public abstract class ContactDetailViewModel<T> : PageViewModelBase<T>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel where T : PageModelBase, IProfilePageModelBase
    {
        private bool _showLargeImage;
        private bool _isNavigatingToWebsite;
        private bool _isNavigatingToEmail;
        private bool _isNavigatingToChat;
        private bool _isLoadMoreButton;
        private ICommand _toggleImageSizeCommand;
        private ICommand _sendEmailCommand;
        private ICommand _startChatCommand;

        protected ContactDetailViewModel()
        {
        }

        protected abstract EventModel Event { get; }

        protected abstract string Email { get; }

        /// <summary>
        /// The category the chat permissions know this contact by.
        /// </summary>
        protected abstract RegCategory ChatCategory { get; }

        /// <summary>
        /// The contact as a chat participant.
        /// </summary>
        protected abstract ChatUserModel ChatUser { get; }

        public abstract string GroupLabel { get; }

        public string GroupSubLabel => "";

        public abstract object SortKey { get; }

        public abstract bool IsSearchMatch(string searchString);

        public bool IsLoadMoreButton { get => _isLoadMoreButton; set => SetProperty(ref _isLoadMoreButton, value); }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            IsNavigatingToWebsite = false;
            IsNavigatingToEmail = false;
            IsNavigatingToChat = false;
        }

        public bool HasImage => Model.ProfileImage != null;

        public bool ShowLargeImage
        {
            get => _showLargeImage;
            set
            {
                // ImageSize is derived, so its change is raised only when the flag really changed.
                if (SetProperty(ref _showLargeImage, value))
                    RaisePropertyChanged(nameof(ImageSize));
            }
        }

        /// <summary>
        /// The image is 200 normally and 350 when enlarged; ToggleImageSizeCommand flips between
        /// the two.
        /// </summary>
        public int ImageSize => !ShowLargeImage ? 200 : 350;

        public ICommand ToggleImageSizeCommand => _toggleImageSizeCommand ?? (_toggleImageSizeCommand = new Command(() => ShowLargeImage = !ShowLargeImage));

        public bool IsNavigatingToWebsite { get => _isNavigatingToWebsite; set => SetProperty(ref _isNavigatingToWebsite, value); }

        public bool IsNavigatingToEmail { get => _isNavigatingToEmail; set => SetProperty(ref _isNavigatingToEmail, value); }

        public bool IsNavigatingToChat { get => _isNavigatingToChat; set => SetProperty(ref _isNavigatingToChat, value); }

        /// <summary>
        /// Without the event or its chat settings there is no chat. Otherwise the event's chat
        /// rules decide by category and confirmation number.
        /// </summary>
        public bool IsChatEnabled => Event?.Chat != null && Event.Chat.CanChatParticipant(ChatCategory, Model.ConfirmationNumber);

        public ICommand SendEmailCommand => _sendEmailCommand ?? (_sendEmailCommand = new Command(async () =>
        {
            IsNavigatingToEmail = true;
            // The address is the e-mail after "mailto:". LaunchAsync is given the failure texts,
            // and the flag drops when it returns false.
            if (!await this.LaunchAsync($"mailto:{Email}", Localizer.PopupLaunchEmailFailTitle, Localizer.PopupLaunchEmailFailMessage))
                IsNavigatingToEmail = false;
        }));

        public ICommand StartChatCommand => _startChatCommand ?? (_startChatCommand = new Command(async () => await ExecuteStartChatAsync()));

        /// <summary>
        /// Opens a web address of the contact, with a message when there is none.
        /// </summary>
        protected async Task<bool> NavigateToUrlAsync(string url)
        {
            // A null or blank address shows a notice and returns false without launching; callers
            // use false to clear their navigating flag.
            if (string.IsNullOrWhiteSpace(url))
            {
                await DialogService.DisplayAlert(Localizer.PopupNoUrlTitle, Localizer.PopupNoUrlMessage, Localizer.ButtonLabelOk);
                return false;
            }
            return await this.LaunchAsync(AppMethods.GetValidUrl(url), Localizer.PopupUrlNavigationFailTitle, Localizer.PopupUrlNavigationFailMessage);
        }

        /// <summary>
        /// Opens the chat page on the conversation with this contact, as the attendee page does.
        /// </summary>
        private async Task ExecuteStartChatAsync()
        {
            try
            {
                IsNavigatingToChat = true;
                var chatModel = new ChatDetailModel();
                chatModel.Participants.Add(ChatUser);
                // The id is both confirmation numbers sorted and comma-joined, the same form
                // ChatDetailViewModel.SetParticipant builds. Example: contact C3 and own B2 give
                // "B2,C3", so an existing conversation between the two has the same id.
                chatModel.ChatId = string.Join(",", new List<string> { Model.ConfirmationNumber, Event.ConfirmationNumber }.OrderBy(p => p));
                // The conversation is placed on EventViewModel.Current before navigating; the
                // navigation call itself passes only the event's chat settings.
                EventViewModel.Current.ActiveChat = chatModel;
                await EventMenuViewModel.Current.NavigateToMenuItem<ChatViewModel>(Event.Chat.PageType.ToString(), Event.Chat, null, true);
            }
            catch (Exception ex)
            {
                // Any failure clears the chat flag, reports the error with the target's
                // confirmation number and shows a notice. On success the flag stays set until the
                // page appears again.
                IsNavigatingToChat = false;
                App.ReportError(ex, true, $"{GetType().Name}.{nameof(ExecuteStartChatAsync)}()", $"Target Confirmation ID: {Model.ConfirmationNumber}");
                await DialogService.DisplayAlert(Localizer.PopupLaunchChatFailTitle, Localizer.PopupLaunchChatFailMessage, Localizer.ButtonLabelOk);
            }
        }
    }
}
