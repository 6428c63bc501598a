/*
 * Presents one scheduled session to the UI and changes the attendee's registration, rating and
 * calendar entry for it. Display properties read the wrapped SessionDetailModel on each access,
 * and RegistrationStatus works out the state by first looking for the session in the attendee's
 * own schedule list and then reading the schedule item's status text. Init copies the stored
 * rating and, in detail view, builds the sponsor, document and speaker child collections.
 * UpdateRegistrationAsync chooses the texts for the current status. RegisterSession or
 * UnregisterSession then builds a complete replacement schedule list, and UpdateRegistration sends
 * it through IMobileApi, refreshes local data through IModelDataUpdater and shows the outcome.
 * Busy state and message are copied to the owning list's indicator when one is supplied.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Net;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars.Abstractions;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using LorviTix.UI;
using WebUtility = System.Net.WebUtility;
using Xamarin.Essentials;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Serves two roles: a full detail page, or a lighter item in a session list, where _detailView
    /// is false and the sponsor, document and speaker collections are not built.
    /// </summary>
    public class SessionDetailViewModel : PageViewModelBase<SessionDetailModel>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel, IDateTimeViewModel, IDateTimeSpanViewModel, IRegistrationViewModel, IBusyIndicatorViewModel
    {
        #region Services

        private IMobileApi _mobileApi;
        private IModelDataUpdater _modelDataUpdater;
        /// <summary>
        /// Busy indicator of the owning list. It may be null. IsBusy and BusyMessage copy every
        /// change to it so the list shows progress while a registration request runs.
        /// </summary>
        private IBusyIndicatorViewModel _sessionList;

        #endregion

        #region Private Objects

        /// <summary>
        /// Marker searched for in a failed registration response. The text after it replaces the
        /// localized failure message shown to the user.
        /// </summary>
        private const string SESSION_ERROR_MESSAGE_INDEXER = "Session: ";

        /// <summary>
        /// True when the constructor is called without the flag. When false, Init leaves Sponsors,
        /// Documents and Speakers empty.
        /// </summary>
        private bool _detailView;
        /// <summary>
        /// Set by ShowLocationCommand before it pushes the location page. ViewIsAppearing clears it
        /// when this page shows again.
        /// </summary>
        private bool _isNavigatingToLocation;
        /// <summary>
        /// A value of 0 means no rating has been chosen. ExecuteSendRatingAsync refuses to send it.
        /// </summary>
        private int _itemRating;

        private ObservableCollection<SponsorLinkViewModel> _sponsors = new ObservableCollection<SponsorLinkViewModel>();
        private ObservableCollection<DocumentLinkViewModel> _documents = new ObservableCollection<DocumentLinkViewModel>();
        private ObservableCollection<SpeakerDetailViewModel> _speakers = new ObservableCollection<SpeakerDetailViewModel>();

        private string _message;
        private bool _isBusy;

        private ICommand _updateRegistrationCommand;
        private ICommand _addToCalendarCommand;
        private ICommand _showLocationCommand;
        private ICommand _sendRatingCommand;
        private ICommand _viewSessionCommand;
        private ICommand _sendToSessionWebsiteCommand;
        private ICommand _sendToScheduleWebsiteCommand;

        /// <summary>
        /// These three texts are filled by UpdateRegistrationAsync for the current status before
        /// RegisterSession or UnregisterSession runs, and UpdateRegistration reads them. Calling
        /// UpdateRegistration without that step would show whatever texts were left from an earlier
        /// call.
        /// </summary>
        private string ScreenUpdateRegistrationText;
        private string PopupRegistrationUpdateSuccessText;
        /// <summary>
        /// UpdateRegistration may overwrite this with text taken from the server's error response.
        /// </summary>
        private string PopupFailUpdateRegistrationText;

        private bool _isLoadMoreButton;

        #endregion

        #region Constructor

        public SessionDetailViewModel(IMobileApi mobileApi, IModelDataUpdater modelDataUpdater, IBusyIndicatorViewModel sessionList)
        {
            _mobileApi = mobileApi;
            _modelDataUpdater = modelDataUpdater;
            _sessionList = sessionList;
            _detailView = true;
        }

        /// <summary>
        /// The chained constructor first sets _detailView to true, and the value passed here then
        /// replaces it.
        /// </summary>
        public SessionDetailViewModel(IMobileApi mobileApi, IModelDataUpdater modelDataUpdater, IBusyIndicatorViewModel sessionList, bool detailView)
            : this(mobileApi, modelDataUpdater, sessionList)
        {
            _detailView = detailView;
        }

        #endregion

        #region Initializers

        public override void Init(object initData)
        {
            // Runs before the lines below, which all read Model.
            base.Init(initData);

            // Starts the bindable rating at the rating already stored on the schedule, so sending
            // the same value again counts as an update.
            ItemRating = (int)Model.Schedule.ItemRating;

            // List items skip building these collections, since only the detail page shows them.
            if (_detailView)
            {
                UpdateSponsors();
                UpdateDocuments();
                UpdateSpeakers();
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Re-enables location navigation after returning from the location page that
            // ShowLocationCommand opened.
            IsNavigatingToLocation = false;

            // Speaker child view models are not navigated to themselves, so each one is told here
            // that navigation has finished.
            foreach (var speakerViewModel in Speakers)
            {
                speakerViewModel.NavigationComplete();
            }
        }

        public override void NavigationComplete()
        {
            base.NavigationComplete();

            // RegistrationStatusIcon has no backing field and is recomputed on every read, so its
            // binding only refreshes when this event is raised.
            RaisePropertyChanged(nameof(RegistrationStatusIcon));
        }

        #endregion

        #region Properties

        public override string PageName
        {
            get { return Localizer.PageNameSessionDetails; }
        }

        public bool IsNavigatingToLocation
        {
            get
            {
                return _isNavigatingToLocation;
            }
            set
            {
                if (_isNavigatingToLocation == value)
                {
                    return;
                }

                _isNavigatingToLocation = value;
                RaisePropertyChanged(nameof(IsNavigatingToLocation));
            }
        }

        /// <summary>
        /// Both group labels come from the session's start DateTime, so sessions on the same day
        /// share a group heading.
        /// </summary>
        public string GroupLabel
        {
            get
            {
                return DayLanguageDisplayConverter.ConvertString(DateTime);
            }
        }

        public string GroupSubLabel
        {
            get
            {
                return DateLanguageDisplayConverter.ConvertString(DateTime);
            }
        }

        public string Title
        {
            get
            {
                return Localizer.GetLocalizedString(Model.Title);
            }
        }

        public string Location
        {
            get
            {
                return Localizer.GetLocalizedString(Model.LocalizedLocationName);
            }
        }

        public string Description
        {
            get
            {
                return Model.Session != null ? Model.Session.Description : null;
            }
        }

        public DateTime DateTime
        {
            get
            {
                return Model.DateTime;
            }
        }

        /// <summary>
        /// Reads Model.Session without a null check, unlike Description and Category, so it expects
        /// the session to be loaded.
        /// </summary>
        public int Duration
        {
            get
            {
                return Model.Session.Duration;
            }
        }

        public string TimeZone
        {
            get
            {
                return Model.Schedule.TimeZone;
            }
        }

        public bool IsDescriptionVisible
        {
            get
            {
                return !String.IsNullOrWhiteSpace(Description);
            }
        }

        /// <summary>
        /// Registration can be changed only when the parent page allows editing and the session is
        /// not full.
        /// </summary>
        public bool AllowRegister
        {
            get
            {
                return Model.Parent.IsAllowEditSessions && !IsFull;
            }
        }

        /// <summary>
        /// Shows a status in place of the button. For example, editing disabled with status
        /// Confirmed gives true; editing enabled with status Open gives false, because the button
        /// is shown instead.
        /// </summary>
        public bool ShowRegistrationStatus
        {
            get
            {
                return !AllowRegister && (IsRegistered || IsFull);
            }
        }

        public int ItemRating
        {
            get { return _itemRating; }
            set
            {
                if (_itemRating == value)
                {
                    return;
                }

                _itemRating = value;
                RaisePropertyChanged(nameof(ItemRating));
            }
        }

        /// <summary>
        /// Rating and adding to the calendar both need the attendee to be registered, whether
        /// confirmed or on the waitlist.
        /// </summary>
        public bool IsItemRatingEnabled
        {
            get { return Model.Parent.IsItemRatingEnabled && IsRegistered; }
        }

        public bool IsAddToCalendarEnabled
        {
            get { return IsRegistered; }
        }

        /// <summary>
        /// A link is offered only when both its display name and its address are non-blank. The
        /// same rule applies to the schedule link below.
        /// </summary>
        public bool IsSessionUrlEnabled
        {
            get
            {
                return
                        !String.IsNullOrWhiteSpace(SessionUrlName) &&
                        !String.IsNullOrWhiteSpace(SessionExternalUrl);
            }
        }

        public string SessionUrlName
        {
            get
            {
                return Model?.Session?.UrlName;
            }
        }

        public string SessionExternalUrl
        {
            get
            {
                return Model?.Session?.ExternalUrl;
            }
        }

        public bool IsScheduleUrlEnabled
        {
            get
            {
                return
                        !String.IsNullOrWhiteSpace(ScheduleUrlName) &&
                        !String.IsNullOrWhiteSpace(ScheduleExternalUrl);
            }
        }

        public string ScheduleUrlName
        {
            get
            {
                return Model?.Schedule?.ScheduleItem?.URLName;
            }
        }

        public string ScheduleExternalUrl
        {
            get
            {
                return Model?.Schedule?.ScheduleItem?.ExternalURL;
            }
        }

        public string Category
        {
            get
            {
                return Model.Session != null ? Model.Session.CategoryType : null;
            }
        }

        public string SubCategory
        {
            get
            {
                return Model.Session != null ? Model.Session.SubCategoryTypes : null;
            }
        }

        /// <summary>
        /// Joins the two levels only when they differ. For example, "Tech" and "AI" give "Tech :
        /// AI"; "Tech" and "Tech" give "Tech"; a blank sub-category gives just the category.
        /// </summary>
        public string CombinedCategory
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(SubCategory) && Category != SubCategory)
                {
                    return Category + " : " + SubCategory;
                }

                return Category;
            }
        }

        public bool IsSponsorsVisible
        {
            get
            {
                return Model.Schedule?.Sponsors != null && Model.Schedule.Sponsors.Count > 0;
            }
        }

        /// <summary>
        /// Equals here compares the two collections as objects, so assigning the current instance
        /// raises no event. The same applies to Documents and Speakers.
        /// </summary>
        public ObservableCollection<SponsorLinkViewModel> Sponsors
        {
            get { return _sponsors; }
            set
            {
                if (Equals(Sponsors, value))
                {
                    return;
                }

                _sponsors = value;
                RaisePropertyChanged(nameof(Sponsors));
            }
        }

        public bool IsDocumentsVisible
        {
            get
            {
                return Model.Schedule?.Documents != null && Model.Schedule.Documents.Count > 0;
            }
        }

        public ObservableCollection<DocumentLinkViewModel> Documents
        {
            get { return _documents; }
            set
            {
                if (Equals(Documents, value))
                {
                    return;
                }

                _documents = value;
                RaisePropertyChanged(nameof(Documents));
            }
        }

        #region Speakers

        public string SpeakerListName
        {
            get
            {
                // Takes its label from the page name of the event's speaker list, so it follows
                // whatever that page is called.
                return Localizer.GetLocalizedString(Model.Event?.Speakers?.PageName);
            }
        }

        public bool IsSpeakersVisible
        {
            get
            {
                return Model.Schedule?.Speakers != null && Model.Schedule.Speakers.Count > 0;
            }
        }

        public ObservableCollection<SpeakerDetailViewModel> Speakers
        {
            get { return _speakers; }
            set
            {
                if (Equals(Speakers, value))
                {
                    return;
                }

                _speakers = value;
                RaisePropertyChanged(nameof(Speakers));
            }
        }

        #endregion

        /// <summary>
        /// Waitlisted attendees count as registered, so rating and adding to the calendar are
        /// enabled for them too.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                var regStatus = RegistrationStatus;
                return
                    regStatus == SessionRegistrationStatus.Confirmed ||
                    regStatus == SessionRegistrationStatus.WaitlistConfirmed;
            }
        }

        public bool IsFull
        {
            get { return RegistrationStatus == SessionRegistrationStatus.Full; }
        }

        /// <summary>
        /// Recomputed on every read by a linear search of the attendee's own schedules by schedule
        /// Id. Finding an own entry always wins over the session's public status.
        /// </summary>
        public SessionRegistrationStatus RegistrationStatus
        {
            get
            {
                var schedule =
                    Model.MySessions.MySchedules
                        .Where(p => p.Id == Model.Schedule.Id)
                        .FirstOrDefault();

                // With an own entry, a status containing "WAIT" in any case means waitlisted. Any
                // other status, or none, counts as confirmed.
                if (schedule != null)
                {
                    if (schedule.MyScheduleItem?.Status != null &&
                        schedule.MyScheduleItem.Status.ToUpper().Contains("WAIT"))
                    {
                        return SessionRegistrationStatus.WaitlistConfirmed;
                    }

                    return SessionRegistrationStatus.Confirmed;
                }

                // "FULL" is checked before "WAIT". A public status containing both words, such as
                // "Full - Waitlist", therefore gives Full, not WaitlistOpen.
                if (Model.Schedule?.ScheduleItem?.Status != null &&
                    Model.Schedule.ScheduleItem.Status.ToUpper().Contains("FULL"))
                {
                    return SessionRegistrationStatus.Full;
                }

                if (Model.Schedule?.ScheduleItem?.Status != null &&
                    Model.Schedule.ScheduleItem.Status.ToUpper().Contains("WAIT"))
                {
                    return SessionRegistrationStatus.WaitlistOpen;
                }

                // A session with no own entry and no matching public status is open for
                // registration.
                return SessionRegistrationStatus.Open;
            }
        }

        public string RegistrationButtonText
        {
            get
            {
                // The label names the action the button will take, so Confirmed reads as
                // unregister. Full has no action and gives an empty label.
                switch (RegistrationStatus)
                {
                    case SessionRegistrationStatus.Open:
                        return ParenthesisStringConverter.ConvertString(Localizer.ButtonLabelSessionRegister);
                    case SessionRegistrationStatus.Confirmed:
                        return ParenthesisStringConverter.ConvertString(Localizer.ButtonLabelSessionUnregister);
                    case SessionRegistrationStatus.WaitlistOpen:
                        return ParenthesisStringConverter.ConvertString(Localizer.ButtonLabelSessionAddToWaitlist);
                    case SessionRegistrationStatus.WaitlistConfirmed:
                        return ParenthesisStringConverter.ConvertString(Localizer.ButtonLabelSessionRemoveFromWaitlist);
                    case SessionRegistrationStatus.Full:
                        return String.Empty;
                    default:
                        return String.Empty;
                }
            }
        }

        public string RegistrationStatusText
        {
            get
            {
                // Read once, so the switch works on a single computed value.
                var regStatus = RegistrationStatus;

                switch (regStatus)
                {
                    case SessionRegistrationStatus.Open:
                        return Localizer.ScreenMessageSessionStatusOpen;
                    case SessionRegistrationStatus.Confirmed:
                        return Localizer.ScreenMessageSessionStatusConfirmed;
                    case SessionRegistrationStatus.WaitlistOpen:
                        return Localizer.ScreenMessageSessionStatusWaitlistOpen;
                    case SessionRegistrationStatus.WaitlistConfirmed:
                        // Repeats the lookup RegistrationStatus made, to get the waitlist numbers.
                        // For example, position 3 of 10 gives the prefix, ": 3 ", the conjunction
                        // and " 10".
                        var schedule =
                            Model.MySessions.MySchedules
                            .Where(p => p.Id == Model.Schedule.Id)
                            .FirstOrDefault();

                        if (schedule != null)
                        {
                            return Localizer.ScreenMessageSessionStatusWaitlistPositionPrefix + ": " +
                                   schedule.MyScheduleItem.WaitlistPosition.ToString() + " " +
                                   Localizer.ScreenMessageSessionStatusWaitlistPositionConjuction + " " +
                                   schedule.MyScheduleItem.TotalWaitlisted.ToString();
                        }
                        else
                        {
                            return Localizer.ScreenMessageSessionStatusWaitlistFallback;
                        }
                    case SessionRegistrationStatus.Full:
                        return Localizer.ScreenMessageSessionStatusFull;
                    default:
                        return String.Empty;
                }
            }
        }

        public object SortKey
        {
            // Sessions sort by start time.
            get { return Model.DateTime; }
        }

        public FontIconViewModel RegistrationStatusIcon
        {
            get { return GetRegistrationStatusIcon(); }
        }

        public global::Xamarin.Forms.ImageSource BackgroundImage
        {
            get { return Model.Parent.PageBackgroundImage; }
        }

        #endregion

        #region Busy Indicator

        /// <summary>
        /// The ordinal compare stops both the change event and the copy to the list when the same
        /// text is set again.
        /// </summary>
        public string BusyMessage
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal)) return;
                _message = value;
                RaisePropertyChanged(nameof(BusyMessage));

                // For Sessions, forward message to list busy indicator.
                if (_sessionList != null)
                {
                    _sessionList.BusyMessage = value;
                }
            }
        }

        /// <summary>
        /// Also used by UpdateRegistration as a guard against a second request starting while one
        /// runs.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));

                // For Sessions, forward message to list busy indicator.
                if (_sessionList != null)
                {
                    _sessionList.IsBusy = value;
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached, so the binding always gets the same
        /// instance.
        /// </summary>
        public ICommand UpdateRegistrationCommand
        {
            get { return _updateRegistrationCommand ?? (_updateRegistrationCommand = new Command(async () => await UpdateRegistrationAsync())); }
        }

        public ICommand AddToCalendarCommand
        {
            get { return _addToCalendarCommand ?? (_addToCalendarCommand = new Command(async () => await ExecuteAddToCalendarCommandAsync())); }
        }

        public ICommand ShowLocationCommand
        {
            get
            {
                // The flag is raised before the push so the view can react while navigation runs.
                // ViewIsAppearing resets it.
                return _showLocationCommand ?? (_showLocationCommand = new Command<object>(async item =>
                {
                    IsNavigatingToLocation = true;
                    
                    await CoreMethods.PushPageModel<LocationViewModel>(Model.Location);
                }));
            }
        }

        public ICommand SendRatingCommand
        {
            get { return _sendRatingCommand ?? (_sendRatingCommand = new Command(async () => await ExecuteSendRatingAsync())); }
        }

        public ICommand ViewSessionCommand
        {
            get
            {
                // Pushes this same instance as the page model, using the CoreMethods of
                // EventMenuViewModel.Current rather than this page's own. This lets it work from a
                // list item.
                return _viewSessionCommand ??
                       (_viewSessionCommand = new Command(async () => await PushPage<SessionDetailViewModel>(this, EventMenuViewModel.Current.CoreMethods)));
            }
        }

        public ICommand SendToSessionWebsiteCommand
        {
            get
            {
                // The URL is read each time the command runs, not when the command is created, so
                // later model changes are used.
                return
                    _sendToSessionWebsiteCommand ?? (_sendToSessionWebsiteCommand = new Command(async () => await ExecuteSendToWebsiteAsync(SessionExternalUrl)));
            }
        }

        public ICommand SendToScheduleWebsiteCommand
        {
            get
            {
                return
                    _sendToScheduleWebsiteCommand ?? (_sendToScheduleWebsiteCommand = new Command(async () => await ExecuteSendToWebsiteAsync(ScheduleExternalUrl)));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs only when the schedule has sponsors. Otherwise the collection is left as it is, not
        /// cleared.
        /// </summary>
        public void UpdateSponsors()
        {
            if (IsSponsorsVisible)
            {
                Sponsors.Clear();

                foreach (var recentItem in Model.Schedule.Sponsors)
                {
                    // Sponsor images arrive as Base64 text and are decoded to bytes. A null string
                    // gives null image data.
                    SponsorLinkViewModel sponsorLink = new SponsorLinkViewModel
                    {
                        LinkUrl = recentItem.LinkUrl,
                        ImageData = recentItem.Base64String != null ? Convert.FromBase64String(recentItem.Base64String) : null
                    };

                    // Called after ImageData is set, since the image is built from those bytes.
                    sponsorLink.GenerateImage();

                    Sponsors.Add(sponsorLink);
                }
            }
        }

        /// <summary>
        /// As with sponsors, the list is rebuilt only when documents exist. An empty or null list
        /// leaves earlier items in place.
        /// </summary>
        public void UpdateDocuments()
        {
            if (Model.Schedule?.Documents != null)
            {
                if (Model.Schedule?.Documents.Count > 0)
                {
                    Documents.Clear();

                    foreach (ScheduleDocument recentItem in Model.Schedule.Documents)
                    {
                        Documents.Add(
                            new DocumentLinkViewModel
                            {
                                Title = recentItem.Title,
                                FileUrl = recentItem.FileUrl
                            }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Always clears the collection first. It keeps the order of the event's speaker list, not
        /// the schedule's. For example, schedule IDs [7, 3] and event speakers 3, 5, 7 give
        /// speakers 3 then 7.
        /// </summary>
        private void UpdateSpeakers()
        {
            Speakers.Clear();

            // A schedule with no speaker list gives an empty ID list, so no speakers are added.
            List<Int32> schedIds = Model.Schedule.Speakers?.Select(p => p.SpeakerID).ToList() ?? new List<Int32>();

            foreach(SpeakerDetailModel recentItem in Model.Event.Speakers.Items)
            {
                if(schedIds.Contains(recentItem.SpeakerId))
                {
                    var viewModel = new SpeakerDetailViewModel(_mobileApi, false);
                    // Parent is set before Init so the speaker view model can reach the event's
                    // speaker list when it initializes.
                    recentItem.Parent = Model.Event.Speakers;
                    viewModel.Init(recentItem);

                    Speakers.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// Sends the chosen rating for this schedule item. An unexpected failure is only reported,
        /// with no dialog. Network timeouts and connection failures each show their own dialog.
        /// </summary>
        public async Task ExecuteSendRatingAsync()
        {
            if (ItemRating == 0)
            {
                await this.DialogService.DisplayAlert(
                            Localizer.PopupNoRatingTitle,
                            Localizer.PopupNoRatingMessage,
                            Localizer.ButtonLabelOk);

                return;
            }

            // Sent as a session item rating keyed by the attendee's confirmation number and the
            // schedule Id. The comment is always empty.
            var newRating = new AppItemRating
            {
                ItemType = "Sessions",
                ConfirmationNumber = Model.Event.ConfirmationNumber,
                ItemID = Model.Schedule.Id.ToString(),
                Comment = String.Empty,
                Rating = ItemRating
            };

            try
            {
                var result = await _mobileApi.SetAppItemRating(Model.Event.ApiSettings, newRating);

                // Item1 of the result is the success flag from the API call.
                if (result.Item1)
                {
                    // The message is chosen from the stored rating before it is overwritten below.
                    // A stored 0 means this is the first rating, anything else means an update.
                    await this.DialogService.DisplayAlert(
                         Localizer.PopupRatingSuccessTitle,
                         Model.Schedule.ItemRating == 0 ? Localizer.PopupRatingSuccessMessage : Localizer.PopupRatingSuccessUpdateMessage,
                         Localizer.ButtonLabelOk);

                    // Stored only after success, so a failed send leaves the previous rating in
                    // the model.
                    Model.Schedule.ItemRating = ItemRating;
                }
                else
                {
                    await this.DialogService.DisplayAlert(
                        Localizer.PopupRatingFailTitle,
                        Localizer.PopupRatingFailMessage,
                        Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                await this.DialogService.DisplayAlert(
                    Localizer.PopupNetworkTimeoutTitle,
                    Localizer.PopupNetworkTimeoutMessage,
                    Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                await this.DialogService.DisplayAlert(
                    Localizer.PopupNetworkNoConnectionTitle,
                    Localizer.PopupNetworkNoConnectionMessage,
                    Localizer.ButtonLabelOk);
            }
            catch (Exception e)
            {
                App.ReportError(e, false, "SessionDetailViewModel.ExecuteSendRatingAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        /// <summary>
        /// Adds the session to the device calendar in device-local time. Any failure is reported
        /// and shown as a dialog.
        /// </summary>
        private async Task ExecuteAddToCalendarCommandAsync()
        {
            try
            {
                // Converts from the event's time zone to the device's. For example, 10:00 in the
                // event zone with the device one hour ahead gives 11:00.
                var localStartTime = TimeZoneInfo.ConvertTime(Model.DateTime, EventViewModel.Current.EventTimeZone, TimeZoneInfo.Local);
                // Duration is in minutes. For example, a 90-minute session starting at 11:00 ends
                // at 12:30.
                var localEndTime = localStartTime + new TimeSpan(0, Duration, 0);

                CalendarEvent calendarEvent = new CalendarEvent
                {
                    Name = Title,
                    Location = Location,
                    Description = Description,
                    AllDay = false,
                    Start = localStartTime,
                    End = localEndTime,
                };

                // A false result means the item was not added. It returns with no dialog, unlike
                // an exception.
                if (!await CalendarManager.AddToCalendar(calendarEvent))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                App.ReportError(e, true, "SessionDetailViewModel.ExecuteAddToCalendarCommandAsync()", "Calendar Item Name: " + Title);

                await this.DialogService.DisplayAlert(
                    Localizer.PopupCalendarAddItemFailTitle,
                    Localizer.PopupCalendarAddItemFailMessage,
                    Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// Opens a session or schedule link in the system launcher. A blank address shows a dialog
        /// and never reaches the launcher.
        /// </summary>
        private async Task ExecuteSendToWebsiteAsync(string url)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(url))
                {
                    await this.DialogService.DisplayAlert(
                        Localizer.PopupNoUrlTitle,
                        Localizer.PopupNoUrlMessage,
                        Localizer.ButtonLabelOk);

                    return;
                }

                // GetValidUrl runs before the Uri is built. A string that still is not a valid URI
                // throws, and the catch below shows the failure dialog.
                await Launcher.OpenAsync(new System.Uri(AppMethods.GetValidUrl(url)));
            }
            catch (Exception e)
            {
                App.ReportError(e, true, "SessionDetailViewModel.ExecuteSendToWebsiteAsync()", "Website Address: " + url);

                await this.DialogService.DisplayAlert(
                    Localizer.PopupUrlNavigationFailTitle,
                    Localizer.PopupUrlNavigationFailMessage,
                    Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// Admin users always get the generic session icon. Other users get an icon for each
        /// registration state.
        /// </summary>
        private FontIconViewModel GetRegistrationStatusIcon()
        {
            if (!Model.Event.IsAdmin)
            {
                switch (RegistrationStatus)
                {
                    case SessionRegistrationStatus.Open:
                        return Icon.RegistrationOpen;
                    case SessionRegistrationStatus.Confirmed:
                        return Icon.RegistrationConfirmed;
                    case SessionRegistrationStatus.WaitlistOpen:
                        return Icon.RegistrationWaitlistOpen;
                    case SessionRegistrationStatus.WaitlistConfirmed:
                        return Icon.RegistrationWaitlistConfirmed;
                    case SessionRegistrationStatus.Full:
                        return Icon.RegistrationFull;
                }
            }

            return Icon.Sessions;
        }

        /// <summary>
        /// Toggles registration: open or waitlist-open states register, and confirmed or waitlisted
        /// states unregister. Guards come first, and property events are raised afterwards whatever
        /// the outcome.
        /// </summary>
        public async Task UpdateRegistrationAsync()
        {
            // Admins and pages without editing rights cannot change registration.
            if (Model.Event.IsAdmin || !Model.Parent.IsAllowEditSessions)
            {
                await this.DialogService.DisplayAlert(
                    Localizer.PopupSessionRegistrationDisabledTitle,
                    Localizer.PopupSessionRegistrationDisabledMessage,
                    Localizer.ButtonLabelOk);

                return;
            }

            // A session counts as over once its end time is reached. For example, start 14:00 and
            // 60 minutes, checked at 15:00, is expired.
            if (Model.Schedule.StartDateTime.AddMinutes(Model.Session.Duration) <= Model.Event.EventTimeNow)
            {
                await this.DialogService.DisplayAlert(
                    Localizer.PopupSessionRegistrationExpiredTitle,
                    Localizer.PopupSessionRegistrationExpiredMessage,
                    Localizer.ButtonLabelOk);

                return;
            }

            // Full has no case, so for a full session nothing is sent and only the property events
            // below are raised.
            switch (RegistrationStatus)
            {
                case SessionRegistrationStatus.Open:
                    {
                        ScreenUpdateRegistrationText = Localizer.ScreenUpdateSessionOpen;
                        PopupRegistrationUpdateSuccessText = Localizer.PopupSessionRegistrationSuccessRegisterMessage;
                        PopupFailUpdateRegistrationText = Localizer.PopupSessionRegistrationFailRegisterMessage;

                        await RegisterSession();
                        break;
                    }
                case SessionRegistrationStatus.WaitlistOpen:
                    {
                        ScreenUpdateRegistrationText = Localizer.ScreenUpdateSessionWaitlistOpen;
                        PopupRegistrationUpdateSuccessText = Localizer.PopupSessionRegistrationSuccessWaitlistFallbackMessage;
                        PopupFailUpdateRegistrationText = Localizer.PopupSessionRegistrationFailWaitlistMessage;

                        await RegisterSession();
                        break;
                    }
                case SessionRegistrationStatus.Confirmed:
                    {
                        ScreenUpdateRegistrationText = Localizer.ScreenUpdateSessionConfirmed;
                        PopupRegistrationUpdateSuccessText = Localizer.PopupSessionRegistrationSuccessUnregisterMessage;
                        PopupFailUpdateRegistrationText = Localizer.PopupSessionRegistrationFailUnregisterMessage;

                        await UnregisterSession();
                        break;
                    }
                case SessionRegistrationStatus.WaitlistConfirmed:
                    {
                        ScreenUpdateRegistrationText = Localizer.ScreenUpdateSessionWaitlisted;
                        PopupRegistrationUpdateSuccessText = Localizer.PopupSessionRegistrationSuccessUnwaitlistMessage;
                        PopupFailUpdateRegistrationText = Localizer.PopupSessionRegistrationFailUnwaitlistMessage;

                        await UnregisterSession();
                        break;
                    }
            }

            // These properties are all derived from the attendee's schedules. Once
            // UpdateRegistration has refreshed them, the bindings have to be told to read again.
            RaisePropertyChanged(nameof(RegistrationStatus));
            RaisePropertyChanged(nameof(RegistrationButtonText));
            RaisePropertyChanged(nameof(RegistrationStatusText));

            RaisePropertyChanged(nameof(IsItemRatingEnabled));
            RaisePropertyChanged(nameof(IsAddToCalendarEnabled));

            RaisePropertyChanged(nameof(RegistrationStatusIcon));
        }

        /// <summary>
        /// Sends the attendee's whole schedule with this session added, not a single change.
        /// </summary>
        private async Task RegisterSession()
        {
            var newSchedule = new AttendeeSessionSchedule();
            newSchedule.ConfirmationNumber = Model.Event.ConfirmationNumber;
            newSchedule.EventID = Model.Event.EventId;

            // One slot more than the current count. For example, 2 existing items give an array of
            // 3, with this session in slot 2.
            newSchedule.Schedules = new ScheduleItem[Model.MySessions.MySchedules.Count + 1];
            for (int i = 0; i < Model.MySessions.MySchedules.Count; i++)
            {
                newSchedule.Schedules[i] = Model.MySessions.MySchedules[i].MyScheduleItem;
            }

            newSchedule.Schedules[Model.MySessions.MySchedules.Count] = Model.Schedule.ScheduleItem;

            await UpdateRegistration(newSchedule);
        }

        /// <summary>
        /// Sends the attendee's whole schedule with this session removed.
        /// </summary>
        private async Task UnregisterSession()
        {
            var oldSchedule =
                Model.MySessions.MySchedules
                .Where(p => p.Id == Model.Schedule.Id)
                .FirstOrDefault();

            // Keeps every entry whose Id differs from this session's. This runs only for Confirmed
            // or WaitlistConfirmed, which need an own entry, so oldSchedule is found here.
            var newSchedules = new List<MyScheduleItemModel>();
            foreach (var s in Model.MySessions.MySchedules)
            {
                if (oldSchedule != null && oldSchedule.Id != s.Id)
                {
                    newSchedules.Add(s);
                }
            }

            var newSchedule = new AttendeeSessionSchedule
            {
                ConfirmationNumber = Model.Event.ConfirmationNumber,
                EventID = Model.Event.EventId,
                Schedules = new ScheduleItem[newSchedules.Count]
            };

            for (int i = 0; i < newSchedules.Count; i++)
            {
                newSchedule.Schedules[i] = newSchedules[i].MyScheduleItem;
            }

            await UpdateRegistration(newSchedule);
        }

        /// <summary>
        /// Posts the replacement schedule, then refreshes local data and shows a success or failure
        /// dialog. The finally block clears busy state on every path, including the early returns
        /// in the catch blocks.
        /// </summary>
        private async Task UpdateRegistration(AttendeeSessionSchedule newSchedule)
        {
            // A second call made while a request is in flight does nothing. This stops repeated
            // taps from sending overlapping schedules.
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;
                BusyMessage = ScreenUpdateRegistrationText + "...";

                // Send request to update server.
                var result = await _mobileApi.SetAttendeeSessionSchedule(Model.Event.ApiSettings, newSchedule);
                // Item1 is the success flag. Item2 carries the server's error text.
                if (result.Item1)
                {
                    // Local update on Schedule Page
                    await _modelDataUpdater.UpdateModelData(Model.MySessions, false, false, false);

                    var schedule =
                        Model.MySessions.MySchedules
                        .Where(p => p.Id == Model.Schedule.Id)
                        .FirstOrDefault();

                    // After the refresh, a positive waitlist position replaces the success text.
                    // For example, position 4 of 12 gives the prefix, "4 ", the conjunction and "
                    // 12".
                    if (schedule != null && schedule.MyScheduleItem.WaitlistPosition > 0)
                    {
                        PopupRegistrationUpdateSuccessText = Localizer.PopupSessionRegistrationSuccessWaitlistPositionPrefix +
                               schedule.MyScheduleItem.WaitlistPosition.ToString() + " " +
                               Localizer.PopupSessionRegistrationSuccessWaitlistPositionConjunction + " " +
                               schedule.MyScheduleItem.TotalWaitlisted.ToString();
                    }

                    await this.DialogService.DisplayAlert(
                        Localizer.PopupSessionRegistrationSuccessTitle,
                        PopupRegistrationUpdateSuccessText,
                        Localizer.ButtonLabelOk);
                }
                else
                {
                    // Keeps the localized failure text so it can be restored if parsing the server
                    // message throws.
                    var msg = PopupFailUpdateRegistrationText;

                    try
                    {
                        if (!string.IsNullOrWhiteSpace(result.Item2))
                        {
                            // Only a marker after position 0 is used. For example, "Error
                            // (Session: Room is full)<BR>" gives "Room is full" once the marker
                            // prefix, "<BR>" and ")" are removed.
                            var titleIndex = result.Item2.IndexOf(SESSION_ERROR_MESSAGE_INDEXER);
                            if (titleIndex > 0)
                            {
                                PopupFailUpdateRegistrationText = result.Item2.Substring(titleIndex + SESSION_ERROR_MESSAGE_INDEXER.Length).Replace("<BR>", "").Replace(")", "");
                            }
                        }
                    }
                    catch
                    {
                        PopupFailUpdateRegistrationText = msg;
                    }

                    await this.DialogService.DisplayAlert(
                        Localizer.PopupSessionRegistrationFailTitle,
                        PopupFailUpdateRegistrationText,
                        Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                await this.DialogService.DisplayAlert(
                            Localizer.PopupNetworkTimeoutTitle,
                            Localizer.PopupNetworkTimeoutMessage,
                            Localizer.ButtonLabelOk);

                return;
            }
            catch (HttpRequestException)
            {
                await this.DialogService.DisplayAlert(
                            Localizer.PopupNetworkNoConnectionTitle,
                            Localizer.PopupNetworkNoConnectionMessage,
                            Localizer.ButtonLabelOk);

                return;
            }
            catch (Exception e)
            {
                // Unexpected errors are only reported. No dialog is shown, but the finally block
                // still clears the busy state.
                App.ReportError(e, false, "SessionDetailViewModel.UpdateRegistration()", "(UNEXPECTED EXCEPTION) Session Name: " + Title);
            }
            finally
            {
                BusyMessage = String.Empty;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Case-insensitive substring search across title, description, speaker names, location,
        /// category and sub-category. A null or blank search matches every session.
        /// </summary>
        public bool IsSearchMatch(string searchString)
        {
            var upperSearchString = searchString?.ToUpperInvariant();

            if (String.IsNullOrWhiteSpace(upperSearchString) ||
                (!String.IsNullOrWhiteSpace(Title) && Title.ToUpperInvariant().Contains(upperSearchString)) ||
                (!String.IsNullOrWhiteSpace(Description) && Description.ToUpperInvariant().Contains(upperSearchString)) ||
                (Speakers != null && Speakers.Any(p => p.FullName?.ToUpperInvariant().Contains(upperSearchString) == true)) ||
                (!String.IsNullOrWhiteSpace(Location) && Location.ToUpperInvariant().Contains(upperSearchString)) ||
                (!String.IsNullOrWhiteSpace(Category) && Category.ToUpperInvariant().Contains(upperSearchString)) ||
                (!String.IsNullOrWhiteSpace(SubCategory) && SubCategory.ToUpperInvariant().Contains(upperSearchString)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the item as a list's load-more entry rather than a real session.
        /// </summary>
        public bool IsLoadMoreButton
        {
            get
            {
                return _isLoadMoreButton;
            }
            set
            {
                if (_isLoadMoreButton == value)
                {
                    return;
                }

                _isLoadMoreButton = value;
                RaisePropertyChanged(nameof(IsLoadMoreButton));
            }
        }

        #endregion
    }
}
