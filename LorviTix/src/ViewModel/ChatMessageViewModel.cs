/*
 * Wraps one chat message, or a date separator row, for display in a chat detail list. The DateTime
 * constructor makes a separator that has no message model. The other constructor keeps the
 * message, its owning ChatDetailViewModel and the current user id. It also looks up the sender's
 * profile and, from the event's chat users, a fallback name and profile id. Properties check
 * IsDateSeparator before touching the message model, and DeleteMessageAsync asks for confirmation
 * before handing the row back to its owner for removal.
 */
using Xamarin.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class ChatMessageViewModel : ViewModelBase
    {
        private ChatDetailViewModel _viewModel;
        private ChatMessageModel _model;
        private string _messageUserId;
        /// <summary>
        /// Non-null only for separator rows; IsDateSeparator is derived from it.
        /// </summary>
        private DateTime? _dateSeparator;
        private string _userId;
        private string _fallbackName;
        private IProfilePageModelBase _userProfile;

        public ChatMessageViewModel(DateTime dateTime)
        {
            _dateSeparator = dateTime;
        }

        public ChatMessageViewModel(ChatDetailViewModel viewModel, ChatMessageModel model, string userId)
        {
            _viewModel = viewModel;
            _model = model;
            _userId = userId;
            _userProfile = EventViewModel.Current.GetProfile(_model.SenderId);

            // Is the sender in the list of chat users?
            var sender = viewModel.GetModel().Event.Chat.Users.FirstOrDefault(p => p.ConfirmationNumber == _model.SenderId);
            // When the sender is not in the chat user list, _fallbackName and _messageUserId stay
            // null. ProfileName and ProfileId then return null if the profile lookup also yields
            // nothing.
            if (sender != null)
            {
                _fallbackName = sender.FirstName + " " + sender.LastName;
                _messageUserId = EventViewModel.CreateProfileId(sender.FirstName, sender.LastName);
            }
        }

        public ChatMessageModel Model
        {
            get 
            { 
                return _model; 
            }
        }

        public bool IsMessageOwner
        {
            get
            {
                // The separator check comes first because a separator has no _model, so reading
                // SenderId would throw.
                return !IsDateSeparator && _model.SenderId == _userId;
            }
        }

        public bool IsParticipantMessage
        {
            get 
            { 
                return !IsDateSeparator && !IsMessageOwner; 
            }
        }

        public string Message
        {
            get 
            {
                return IsDateSeparator ? _dateSeparator?.ToLongDateString() : _model.MessageText;
            }
        }

        public bool IsMessageRead
        {
            get
            {
                // Separators have no model and always report read. Setting false on one still
                // raises the notification, but the getter keeps returning true.
                return _model == null || _model.IsMessageRead;
            }
            set
            {
                if (IsMessageRead == value)
                {
                    return;
                }

                if (_model != null)
                {
                    _model.IsMessageRead = value;
                }

                RaisePropertyChanged(nameof(IsMessageRead));
            }
        }

        public bool IsDateSeparator
        {
            get
            {
                return _dateSeparator.HasValue;
            }
        }

        public string ProfileName
        {
            get 
            {
                // A blank profile name counts as missing. For example, a sender listed as "A" "B"
                // with a whitespace profile name shows "A B".
                return string.IsNullOrWhiteSpace(_userProfile?.ProfileName) ? _fallbackName : _userProfile?.ProfileName;
            }
        }

        public string ProfileId
        {
            get 
            {
                return string.IsNullOrWhiteSpace(_userProfile?.ProfileId) ? _messageUserId : _userProfile?.ProfileId;
            }
        }

        /// <summary>
        /// The message details (sender name and time).
        /// </summary>
        public string MessageDetails
        {
            get
            {
                // Separators return an empty string before TimeStamp is read, because TimeStamp
                // needs the message model.
                return IsDateSeparator ? string.Empty : ProfileName + ", " + TimeStamp.ToShortTimeString();
            }
        }

        /// <summary>
        /// The datetime of the message.
        /// </summary>
        public DateTime TimeStamp
        {
            get 
            {
                // The stored time is treated as UTC and converted to the device's local time zone.
                return TimeZoneInfo.ConvertTimeFromUtc(_model.TimeStamp, TimeZoneInfo.Local); 
            }
        }

        #region Navigation Methods

        ICommand _navigateToProfileCommand;
        public ICommand NavigateToProfileCommand => _navigateToProfileCommand ?? (_navigateToProfileCommand = new Command(() =>
        {
            EventMenuViewModel.Current.NavigateToProfile(_userProfile);
        }));

        #endregion

        #region Chat Message Commands

        ICommand _deleteMessageCommand;
        public ICommand DeleteMessageCommand => _deleteMessageCommand ?? (_deleteMessageCommand = new Command(async () => await DeleteMessageAsync()));

        public async Task DeleteMessageAsync()
        {
            try
            {
                // DisplayAlert with confirm and deny labels returns true only when confirm is
                // chosen. Any failure, including one inside RemoveMessage, is reported rather than
                // propagated.
                if (await DialogService.DisplayAlert(
                    LorviTix.Localizer.Instance.PopupChatDeleteMessageTitle, 
                    LorviTix.Localizer.Instance.PopupChatDeleteMessageMessage, 
                    LorviTix.Localizer.Instance.ButtonLabelConfirm,
                    LorviTix.Localizer.Instance.ButtonLabelDeny))
                {
                    _viewModel.RemoveMessage(this);
                }
            }
            catch (Exception e) 
            {
                App.ReportError(e, false, "ChatMessageViewModel.DeleteMessageAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        #endregion
    }
}
