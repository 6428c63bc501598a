/*
 * Drives one conversation, both as a row of the chat list and as the open chat page. Init builds
 * the participant and message lists from the model. While the page shows, it listens on
 * EventViewModel.Current for incoming messages and mutes notifications for its own chat id.
 * Sending never adds to Messages directly: the message goes to the hub as JSON and appears only
 * when OnNewChatMessage receives it back. Changing participants rewrites Model.ChatId, so
 * SetParticipant rebuilds the id, the participant list and the picker list together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Model;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// A conversation, as a row of the chat list and as the chat page: its participants, chosen
    /// from the event's chat users, and its messages. Messages are sent through the chat hub and
    /// show when the hub brings them back.
    /// </summary>
    public class ChatDetailViewModel : PageViewModelBase<ChatDetailModel>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel
    {
        private IChatHub _chatHub;
        private bool _isAddParticipant;
        private bool _isShowParticipant;
        private bool _isLoadMoreButton;
        private string _newMessage;
        private string _searchFilter;
        private ChatUserViewModel _selectedParticipant;
        private ICommand _sendMessageCommand;
        private ICommand _deleteConversationCommand;
        private ICommand _removeParticipantCommand;
        private ICommand _navigateToProfileCommand;
        private ICommand _searchCommand;

        public ChatDetailViewModel(IChatHub chatHub)
        {
            _chatHub = chatHub;
        }

        public override string PageName => Localizer.PageNameChatDetails;

        public override void Init(object initData)
        {
            base.Init(initData);
            UpdateParticipants();
            // Messages are filled here and not only on appearing, so LastMessage is ready for the
            // chat list row before the page opens.
            UpdateMessages();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // While the page shows, notifications for this chat are muted and incoming messages
            // are handled here. ViewIsDisappearing undoes both, and the two must stay paired, or
            // the handler would be added again on every appearance.
            EventViewModel.Current.SuppressNotificationsForChatId = Model.ChatId;
            EventViewModel.Current.OnNewChatMessage += OnNewChatMessage;
            // A conversation being started opens on the participant picker.
            IsAddParticipant = NoParticipants;
            UpdateUserList();
            MarkMessagesRead();
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            EventViewModel.Current.SuppressNotificationsForChatId = null;
            EventViewModel.Current.OnNewChatMessage -= OnNewChatMessage;
        }

        public string ChatId => Model.ChatId;

        /// <summary>
        /// The other participants' names.
        /// </summary>
        public string ChatName => string.Join(", ", Model.Participants.Where(p => p.ConfirmationNumber != OwnConfirmationNumber).Select(p => new ChatUserViewModel(p).ProfileName));

        /// <summary>
        /// Groups by the first character of the name, upper-cased. An empty name, as for a
        /// conversation with no other participants, goes under "?".
        /// </summary>
        public string GroupLabel => string.IsNullOrWhiteSpace(ChatName) ? "?" : ChatName[0].ToString().ToUpper();

        public string GroupSubLabel => "";

        /// <summary>
        /// The newest conversation first.
        /// </summary>
        public object SortKey => DateTime.MaxValue - (Model.Messages.LastOrDefault()?.TimeStamp ?? DateTime.MinValue);

        public bool IsSearchMatch(string searchString)
        {
            // A null, empty or blank search matches every conversation; otherwise it is a
            // case-insensitive substring test on the joined names of the other participants.
            var upper = searchString?.ToUpperInvariant();
            return string.IsNullOrWhiteSpace(upper) || ChatName.ToUpperInvariant().Contains(upper);
        }

        public bool IsLoadMoreButton { get => _isLoadMoreButton; set => SetProperty(ref _isLoadMoreButton, value); }

        public ObservableCollection<ChatUserViewModel> Participants { get; } = new ObservableCollection<ChatUserViewModel>();

        /// <summary>
        /// Counts only the other participants, since UpdateParticipants leaves out the own
        /// confirmation number. The change is announced from UpdateParticipants, as this getter is
        /// computed.
        /// </summary>
        public bool NoParticipants => Participants.Count == 0;

        public ObservableCollection<ChatUserViewModel> FilteredUserList { get; } = new ObservableCollection<ChatUserViewModel>();

        public ObservableCollection<ChatMessageViewModel> Messages { get; } = new ObservableCollection<ChatMessageViewModel>();

        /// <summary>
        /// When any messages exist, the last item is always a real message, because UpdateMessages
        /// adds each day separator just before a message. It is null for an empty conversation.
        /// </summary>
        public ChatMessageViewModel LastMessage => Messages.LastOrDefault();

        /// <summary>
        /// Raised with the newest message as sender after incoming messages are shown, so the page
        /// can scroll to it.
        /// </summary>
        public event EventHandler OnScrollToMessage;

        public bool IsAddParticipant { get => _isAddParticipant; set => SetProperty(ref _isAddParticipant, value); }

        public bool IsShowParticipant { get => _isShowParticipant; set => SetProperty(ref _isShowParticipant, value); }

        public ChatUserViewModel SelectedParticipant { get => _selectedParticipant; set => SetProperty(ref _selectedParticipant, value); }

        public string NewMessage { get => _newMessage; set => SetProperty(ref _newMessage, value); }

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // The picker is rebuilt only when the text really changed, as SetProperty returns
                // false for an equal value.
                if (SetProperty(ref _searchFilter, value))
                    UpdateUserList();
            }
        }

        public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new Command(UpdateUserList));

        public ICommand SendMessageCommand => _sendMessageCommand ?? (_sendMessageCommand = new Command(async () => await SendMessageAsync()));

        public ICommand DeleteConversationCommand => _deleteConversationCommand ?? (_deleteConversationCommand = new Command(async () => await DeleteConversationAsync()));

        public ICommand RemoveParticipantCommand => _removeParticipantCommand ?? (_removeParticipantCommand = new Command(() =>
        {
            // Removes the participant picked in the participant list; with none selected the
            // command does nothing.
            if (SelectedParticipant != null)
                SetParticipant(SelectedParticipant.ConfirmationNumber, false);
        }));

        public ICommand NavigateToProfileCommand => _navigateToProfileCommand ?? (_navigateToProfileCommand = new Command(() =>
        {
            if (SelectedParticipant?.Model != null)
                EventMenuViewModel.Current.NavigateToProfile(SelectedParticipant.Model);
        }));

        public void StartNavigationToChat()
        {
            StartNavigation();
        }

        /// <summary>
        /// Takes the message out of the conversation; the history is saved when the chat list shows
        /// again.
        /// </summary>
        public void RemoveMessage(ChatMessageViewModel message)
        {
            // The model is changed first and Messages then rebuilt, because the displayed list is
            // always rebuilt from Model.Messages rather than edited in place.
            Model.Messages.Remove(message.Model);
            Model.Parent.IsSaveRequired = true;
            UpdateMessages();
        }

        private string OwnConfirmationNumber => Model.Event.ConfirmationNumber;

        private async Task SendMessageAsync()
        {
            // Nothing is sent to a conversation without other participants, or with blank text.
            if (NoParticipants || string.IsNullOrWhiteSpace(NewMessage))
                return;
            // The recipient list is every participant plus the sender, without duplicates. The
            // time is UTC, which UpdateMessages converts to local time for its day separators.
            var message = new ChatMessageModel
            {
                MessageId = Guid.NewGuid().ToString(),
                SenderId = OwnConfirmationNumber,
                MessageText = NewMessage.Trim(),
                ParticipantIds = Model.Participants.Select(p => p.ConfirmationNumber).Append(OwnConfirmationNumber).Distinct().ToList(),
                TimeStamp = DateTime.UtcNow
            };
            // The input is cleared and the picker closed before the await, so the page resets
            // while the hub call is pending. The message shows only once the hub brings it back to
            // OnNewChatMessage.
            NewMessage = string.Empty;
            IsAddParticipant = false;
            await _chatHub.SendMessage(JsonConvert.SerializeObject(message));
        }

        private async Task DeleteConversationAsync()
        {
            // Nothing changes unless the user confirms. Then the conversation leaves the stored
            // history, which is flagged for saving, and the page closes.
            if (!await DialogService.DisplayAlert(Localizer.PopupChatDeleteConversationTitle, Localizer.PopupChatDeleteConversationMessage, Localizer.ButtonLabelConfirm, Localizer.ButtonLabelDeny))
                return;
            Model.Parent.History.Items.Remove(Model);
            Model.Parent.IsSaveRequired = true;
            await CoreMethods.PopPageModel();
        }

        private void OnNewChatMessage(object sender, ChatEventArgs e)
        {
            // Messages for other conversations are ignored. The bound collections below are
            // changed on the main thread through BeginInvokeOnMainThread.
            if (e.Message.GetChatId() != Model.ChatId)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                // The first message of a new conversation is stored as a conversation of its own,
                // which this page then shows.
                var stored = Model.Parent.History.Items.FirstOrDefault(p => p.ChatId == Model.ChatId);
                // When the history holds a different model with this chat id, the page switches to
                // it, carrying over the parent, and rebuilds the participants from it. With no
                // stored entry, or the same one, only the messages are rebuilt.
                if (stored != null && stored != Model)
                {
                    stored.Parent = Model.Parent;
                    Model = stored;
                    UpdateParticipants();
                }
                UpdateMessages();
                MarkMessagesRead();
                // LastMessage is the sender of the scroll event.
                OnScrollToMessage?.Invoke(LastMessage, EventArgs.Empty);
            });
        }

        private void MarkMessagesRead()
        {
            // Marks every item currently listed, day separators included, as read. It works on the
            // view models in Messages, so it must run after UpdateMessages.
            foreach (var message in Messages)
                message.IsMessageRead = true;
        }

        private void UpdateMessages()
        {
            // Rebuilds the list in time order with a date separator before the first message of
            // each local day. Since day starts null, the first message always gets one. Example:
            // messages at 23:30 and at 00:15 the next day give separator, message, separator,
            // message.
            Messages.Clear();
            DateTime? day = null;
            foreach (var message in Model.Messages.OrderBy(p => p.TimeStamp))
            {
                // The stamp is taken as UTC; ConvertTimeFromUtc throws for a DateTime whose Kind
                // is Local.
                var localDay = TimeZoneInfo.ConvertTimeFromUtc(message.TimeStamp, TimeZoneInfo.Local).Date;
                if (day != localDay)
                {
                    day = localDay;
                    Messages.Add(new ChatMessageViewModel(localDay));
                }
                Messages.Add(new ChatMessageViewModel(this, message, OwnConfirmationNumber));
            }
            RaisePropertyChanged(nameof(LastMessage));
        }

        private void UpdateParticipants()
        {
            Participants.Clear();
            foreach (var user in Model.Participants.Where(p => p.ConfirmationNumber != OwnConfirmationNumber))
            {
                var participant = new ChatUserViewModel(user);
                // The own user is left out. Tapping a row selects it and toggles the participant
                // panel, because SelectedParticipant already equals that row when
                // IsShowParticipant is computed.
                participant.OnSelected += (sender, e) =>
                {
                    SelectedParticipant = participant;
                    IsShowParticipant = !IsShowParticipant || SelectedParticipant != participant;
                };
                Participants.Add(participant);
            }
            // NoParticipants is computed, so its change is raised by hand after each rebuild.
            RaisePropertyChanged(nameof(NoParticipants));
        }

        /// <summary>
        /// The event's chat users matching the search, each selected when taking part.
        /// </summary>
        private void UpdateUserList()
        {
            FilteredUserList.Clear();
            // Items are created anew on each rebuild, so IsSelected is always current and the
            // OnSelected handlers of the old items go away with them.
            foreach (var user in Model.Parent.Users.Where(p => p.ConfirmationNumber != OwnConfirmationNumber))
            {
                var item = new ChatUserViewModel(user) { IsSelected = Model.Participants.Any(p => p.ConfirmationNumber == user.ConfirmationNumber) };
                if (!item.IsSearchMatch(SearchFilter))
                    continue;
                // A tap flips membership through SetParticipant: a selected user is removed, an
                // unselected one added, and this list is then rebuilt.
                item.OnSelected += (sender, e) => SetParticipant(item.ConfirmationNumber, !item.IsSelected);
                FilteredUserList.Add(item);
            }
        }

        /// <summary>
        /// Adds or removes a participant; the conversation's id follows its participants.
        /// </summary>
        private void SetParticipant(string confirmationNumber, bool isParticipant)
        {
            // Removing first keeps a user from appearing twice. Adding requires the number to be
            // among Model.Parent.Users, because First throws otherwise.
            Model.Participants.RemoveAll(p => p.ConfirmationNumber == confirmationNumber);
            if (isParticipant)
                Model.Participants.Add(Model.Parent.Users.First(p => p.ConfirmationNumber == confirmationNumber));
            // The id is the distinct, sorted, comma-joined confirmation numbers of all
            // participants, the own one included. Example: own B2 with participants C3 and A1
            // gives "A1,B2,C3", so the same group gets the same id whatever the order of adding.
            Model.ChatId = string.Join(",", Model.Participants.Select(p => p.ConfirmationNumber).Append(OwnConfirmationNumber).Distinct().OrderBy(p => p));
            // Notifications are muted for the new id at once, since the id muted in
            // ViewIsAppearing no longer matches.
            EventViewModel.Current.SuppressNotificationsForChatId = Model.ChatId;
            IsShowParticipant = false;
            UpdateParticipants();
            UpdateUserList();
        }
    }
}
