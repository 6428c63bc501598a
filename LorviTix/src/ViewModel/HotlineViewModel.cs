/*
 * Backs the hotline page. Each contact action is shown only when the model has its number or
 * address, and the call, text and e-mail commands pass a built URI to the shared launch helpers.
 * The mark-as-safe switch keeps its own copy of the state, reloaded from the stored profile after
 * every data update. Flipping it away from the stored value posts the whole app profile to the
 * server on the main thread. Only a success writes the value back to the profile and saves the
 * event; a failure shows an alert and puts the switch back.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api.Dto;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// The event hotline: call, text or e-mail the organizer, and tell the organizer that you are
    /// safe.
    /// </summary>
    public class HotlineViewModel : DataUpdatePageViewModelBase<HotlineModel>
    {
        /// <summary>
        /// The switch state the user sees. It can differ from UserProfile.IsMarkAsSafe while a
        /// server update is pending, and after a refusal until it is reset.
        /// </summary>
        private bool _isMarkAsSafe;
        private ICommand _callEmergencyNumberCommand;
        private ICommand _sendEmergencyTextMessageCommand;
        private ICommand _sendEmergencyEmailCommand;

        public HotlineViewModel() : base(true)
        {
        }

        protected override async Task OnDataUpdated()
        {
            // Assigns the field directly, not the property, so a value that came from the stored
            // profile never starts a server update.
            _isMarkAsSafe = Model.Event.UserProfile.IsMarkAsSafe;
            // An empty property name tells bindings that every property changed, so all enabled
            // flags and messages re-read the new model.
            RaisePropertyChanged(string.Empty);
            // Completes at once; the method has no asynchronous work of its own.
            await Task.Delay(0);
        }

        public string CustomMessage => Localizer.GetLocalizedString(Model.CustomMessage);

        public bool IsCustomMessageEnabled => !string.IsNullOrWhiteSpace(CustomMessage);

        public bool IsEmergencyCallEnabled => !string.IsNullOrWhiteSpace(Model.PhoneNumber);

        public bool IsEmergencyTextEnabled => !string.IsNullOrWhiteSpace(Model.TextMessageNumber);

        public bool IsEmergencyEmailEnabled => !string.IsNullOrWhiteSpace(Model.Email);

        /// <summary>
        /// Only attendees can tell that they are safe.
        /// </summary>
        public bool IsMarkAsSafeEnabled => Model.IsMarkAsSafeEnabled && !string.IsNullOrWhiteSpace(Model.Event.ConfirmationNumber);

        /// <summary>
        /// Switching it sends the new state to the server; a refused change springs back.
        /// </summary>
        public bool IsMarkAsSafe
        {
            get => _isMarkAsSafe;
            set
            {
                // SetProperty is true only when the value really changed. The second test skips
                // the server call when the switch lands on the value already stored. The update is
                // posted to the main thread, so the setter itself returns at once.
                if (SetProperty(ref _isMarkAsSafe, value) && value != Model.Event.UserProfile.IsMarkAsSafe)
                    Device.BeginInvokeOnMainThread(async () => await UpdateMarkAsSafeAsync());
            }
        }

        /// <summary>
        /// The message sent by text or e-mail: who the user is, between the event's words.
        /// </summary>
        private string EmergencyMessage
        {
            get
            {
                var profile = Model.Event.UserProfile;
                // Gives the prefix, then the profile name with the confirmation number in
                // parentheses, then the suffix, each separated by one space.
                return $"{Localizer.ScreenMessageEmergencyMessagePrefix} {profile.ProfileName} ({profile.ConfirmationNumber}) {Localizer.ScreenMessageEmergencyMessageSuffix}";
            }
        }

        /// <summary>
        /// Each command is built on first read and kept in its field, so bindings always get the
        /// same instance.
        /// </summary>
        public ICommand CallEmergencyNumberCommand => _callEmergencyNumberCommand ?? (_callEmergencyNumberCommand = new Command(async () => await this.CallAsync(Model.PhoneNumber)));

        /// <summary>
        /// The message is escaped with Uri.EscapeDataString so that spaces and reserved characters
        /// survive in the sms: query. The number is inserted as it is.
        /// </summary>
        public ICommand SendEmergencyTextMessageCommand => _sendEmergencyTextMessageCommand ?? (_sendEmergencyTextMessageCommand = new Command(async () =>
            await this.LaunchAsync($"sms:{Model.TextMessageNumber}?body={Uri.EscapeDataString(EmergencyMessage)}", Localizer.PopupLaunchTextMessageFailTitle, Localizer.PopupLaunchTextMessageFailMessage)));

        /// <summary>
        /// The subject is the page name and the body is the emergency message, both escaped; the
        /// address goes into the mailto: URI unescaped.
        /// </summary>
        public ICommand SendEmergencyEmailCommand => _sendEmergencyEmailCommand ?? (_sendEmergencyEmailCommand = new Command(async () =>
            await this.LaunchAsync($"mailto:{Model.Email}?subject={Uri.EscapeDataString(PageName)}&body={Uri.EscapeDataString(EmergencyMessage)}", Localizer.PopupLaunchEmailFailTitle, Localizer.PopupLaunchEmailFailMessage)));

        /// <summary>
        /// Stores the safe state with the user's profile, as the profile page stores its switches.
        /// </summary>
        private async Task UpdateMarkAsSafeAsync()
        {
            // The request resends the profile's other fields as stored; only MarkAsSafe takes the
            // switch's current value.
            var profile = Model.Event.UserProfile;
            var updated = false;
            try
            {
                var result = await MobileApi.SetAppProfile(Model.Event.ApiSettings, new AppProfile
                {
                    ConfirmationNumber = profile.ConfirmationNumber,
                    EventID = Model.Event.EventId,
                    PreferredFirstName = profile.PreferredFirstName,
                    LinkedInURL = profile.LinkedInUrl,
                    ShowInAttendeeList = profile.IsShowInAttendeeList,
                    MarkAsSafe = IsMarkAsSafe
                });
                // Item1 of the result is read as the success flag.
                updated = result.Item1;
            }
            catch (OperationCanceledException)
            {
            }
            catch (HttpRequestException)
            {
            }
            // Timeouts and connection errors leave updated false, so they reach the same alert as
            // a refused change. Other exceptions are not caught here.
            if (updated)
            {
                // The stored profile changes and the event is saved only after the server accepts
                // the new value.
                profile.IsMarkAsSafe = IsMarkAsSafe;
                EventManager.SaveEvent();
                return;
            }
            // The alert is awaited before the reset. The field is then set directly and the change
            // raised by hand, so the setter does not send another update.
            await DialogService.DisplayAlert(Localizer.PopupSafeStatusUpdateFailTitle, Localizer.PopupSafeStatusUpdateFailMessage, Localizer.ButtonLabelOk);
            _isMarkAsSafe = profile.IsMarkAsSafe;
            RaisePropertyChanged(nameof(IsMarkAsSafe));
        }
    }
}
