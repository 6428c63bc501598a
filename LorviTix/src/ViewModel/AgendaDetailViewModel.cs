using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Model;
using LorviTix.UI;
using LorviTix.ViewModel;
using Plugin.Calendars.Abstractions;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Masking class to provide detail information about an session item.
    /// </summary>
    public class AgendaDetailViewModel : PageViewModelBase<AgendaDetailModel>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel, IDateTimeViewModel, IDateTimeSpanViewModel
    {
        private IMobileApi _mobileApi;
        private bool _detailView;
        private bool _isNavigatingToLocation;
        private int itemRating;
        private ICommand _addToCalendarCommand;
        private ICommand _showLocationCommand;
        private ICommand _sendRatingCommand;
        private ICommand _viewAgendaCommand;
        private bool _isLoadMoreButton;
        private ObservableCollection<SpeakerDetailViewModel> speakers = new ObservableCollection<SpeakerDetailViewModel>();

        public AgendaDetailViewModel(IMobileApi mobileApi)
        {
            this._mobileApi = mobileApi;
            // Defaults to the full detail view, so Init also builds the speaker list; the
            // two-argument constructor can turn that off for list rows.
            this._detailView = true;
        }
        public AgendaDetailViewModel(IMobileApi mobileApi, bool detailView) : this(mobileApi)
        {
            this._detailView = detailView;
        }

        #region PageModel Methods

        /// <summary>
        /// Init copies the model rating into the editable ItemRating and, only in detail view,
        /// resolves the session speakers against the event speaker list.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            
            // Load Item Rating Button Status
            this.ItemRating = (int)this.Model.ItemRating;

            if (this._detailView)
                this.UpdateSpeakers();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Clearing the flag when the page shows again lets the location action be used again
            // after returning from the location page.
            this.IsNavigatingToLocation = false;

            // Reset the speakers
            foreach (SpeakerDetailViewModel speaker in this.Speakers)
            {
                speaker.NavigationComplete();
            }
        }

        #endregion

        public override string PageName => this.Localizer.PageNameAgendaDetails;

        public FontIconViewModel ScheduleIcon => Icon.Agenda;

        #region Properties

        /// <summary>
        /// Gets or Sets whether the page is in the active navigation process. This is to solve a known issue with navigation.
        /// </summary>
        public bool IsNavigatingToLocation
        {
            get { return this._isNavigatingToLocation; }
            set
            {
                if (this._isNavigatingToLocation == value) return;

                this._isNavigatingToLocation = value;
                this.RaisePropertyChanged("IsNavigatingToLocation");
            }
        }

        /// <summary>
        /// Grouping uses the session start in the event's own time, so sessions group by event day
        /// and not by device day.
        /// </summary>
        public string GroupLabel => DayLanguageDisplayConverter.ConvertString(this.DateTime);
        public string GroupSubLabel => DateLanguageDisplayConverter.ConvertString(this.DateTime);
        
        /// <summary>
        /// Gets the Title for this Session Item.
        /// </summary>
        public string Title => this.Localizer.GetLocalizedString(this.Model.Title);

        /// <summary>
        /// Gets the Location for this Session Item.
        /// </summary>
        public string Location => this.Localizer.GetLocalizedString(this.Model.LocalizedLocationName);

        /// <summary>
        /// Gets the Description for this Session Item.
        /// </summary>
        public string Description => this.Localizer.GetLocalizedString(this.Model.Description);

        /// <summary>
        /// Gets the DateTime for this Session Item.
        /// </summary>
        public DateTime DateTime => this.Model.DateTime;

        /// <summary>
        /// Gets the Duration for this Session Item.
        /// </summary>
        public int Duration => this.Model.Duration;

        /// <summary>
        /// Gets the TimeZone for this Session Item.
        /// </summary>
        public string TimeZone => this.Model.TimeZone;

        /// <summary>
        /// Gets the Rating for this Session Item.
        /// </summary>
        public int ItemRating
        {
            get { return this.itemRating; }
            set
            {
                if (this.itemRating == value) return;

                this.itemRating = value;
                this.RaisePropertyChanged("ItemRating");
            }
        }
        
        /// <summary>
        /// Gets whether or not this session has an defined Detail page allowed.
        /// </summary>
        public bool IsDetailsVisible => !String.IsNullOrWhiteSpace(Description);

        /// <summary>
        /// Gets whether or not this session has Item Ratings enabled.
        /// </summary>
        public bool IsItemRatingEnabled => this.Model.Parent.IsItemRatingEnabled;

        /// <summary>
        /// A Sortable value.
        /// </summary>
        public object SortKey => this.Model.DateTime;

        /// <summary>
        /// Gets the Item Speaker List name.
        /// </summary>
        public string SpeakerListName => this.Localizer.GetLocalizedString(this.Model.Event?.Speakers?.PageName);

        /// <summary>
        /// Gets whether or not this session has assigned  Speakers.
        /// </summary>
        public bool IsSpeakersVisible => this.Model?.Speakers != null && this.Model.Speakers.Count > 0;

        /// <summary>
        /// Gets the Speakers assigned to this session.
        /// </summary>
        public ObservableCollection<SpeakerDetailViewModel> Speakers
        {
            get { return this.speakers; }
            set
            {
                if (Equals(this.Speakers, value)) return;

                this.speakers = value;
                this.RaisePropertyChanged("Speakers");
            }
        }

        /// <summary>
        /// Gets the Background Image for the current Event, or default to the current Schedule.
        /// </summary>
        public ImageSource BackgroundImage => this.Model.Parent.PageBackgroundImage ?? this.Model.Event.MySchedule.PageBackgroundImage;

        #endregion

        #region ICommands

        /// <summary>
        /// Gets the AddToCalendarCommand command.
        /// </summary>
        public ICommand AddToCalendarCommand => this._addToCalendarCommand ?? (this._addToCalendarCommand = new Command(async () => await this.ExecuteAddToCalendarCommandAsync()));

        /// <summary>
        /// Gets the ShowLocationCommand command.
        /// </summary>
        public ICommand ShowLocationCommand => this._showLocationCommand ?? (this._showLocationCommand = new Command<object>(item =>
        {
            // The flag is set before the push so the view can block a second tap while navigation
            // is running; ViewIsAppearing clears it.
            this.IsNavigatingToLocation = true;
            this.CoreMethods.PushPageModel<LocationViewModel>(this.Model.Location, animate: true);
        }));

        /// <summary>
        /// Gets the SendRatingCommand command.
        /// </summary>
        public ICommand SendRatingCommand => this._sendRatingCommand ?? (this._sendRatingCommand = new Command(async () => await this.ExecuteSendRatingAsync()));

        /// <summary>
        /// Gets the ViewAgendaCommand command.
        /// </summary>
        public ICommand ViewAgendaCommand => this._viewAgendaCommand ?? (this._viewAgendaCommand = new Command(async () => await this.PushPage<AgendaDetailViewModel>(this, EventMenuViewModel.Current.CoreMethods)));

        #endregion

        #region Methods

        /// <summary>
        /// Speakers are matched by id against the event's full speaker list, so the list follows
        /// the event list order and not the session's own order. Speaker ids that are missing from
        /// the event list are left out without any message.
        /// </summary>
        private void UpdateSpeakers()
        {
            // Clearing first keeps the list free of duplicates when Init runs more than once on
            // the same instance.
            this.Speakers.Clear();
            List<int> speakerKeys = this.Model.Speakers.Select(p => p.SpeakerID).ToList();
            // Add all of the speakers assigned to the session
            foreach (SpeakerDetailModel speaker in this.Model.Event.Speakers.Items)
            {
                if (speakerKeys.Contains(speaker.SpeakerId))
                {
                    // The false flag creates each speaker in list mode, so it does not build
                    // nested detail data of its own.
                    SpeakerDetailViewModel speakerDetailViewModel = new SpeakerDetailViewModel(this._mobileApi, false);
                    // Attach the speaker to the list parent model
                    speaker.Parent = this.Model.Event.Speakers;
                    // Attach the speaker model to the parent
                    speakerDetailViewModel.Init(speaker);
                    // Add the speaker to the speaker list on the page
                    this.Speakers.Add(speakerDetailViewModel);
                }
            }
        }

        /// <summary>
        /// Sends the current rating as either a new or an updated rating. A rating of 0 is never
        /// sent, because 0 means no rating was chosen.
        /// </summary>
        public async Task ExecuteSendRatingAsync()
        {
            if (this.ItemRating == 0)
            {
                // Show Message
                await this.DialogService.DisplayAlert(this.Localizer.PopupNoRatingTitle, this.Localizer.PopupNoRatingMessage, this.Localizer.ButtonLabelOk);
                return;
            }

            // In Rating > Can update
            // No Rating > Can set rating

            // Configure rating values
            AppItemRating rating = new AppItemRating();
            rating.ItemType = "Agenda";
            rating.ConfirmationNumber = this.Model.Parent.Event.ConfirmationNumber;
            rating.ItemID = this.Model.Id.ToString();
            rating.Comment = string.Empty;
            rating.Rating = this.ItemRating;
            try
            {
                // Send Rating
                Tuple<bool, string> success = await _mobileApi.SetAppItemRating(this.Model.Parent.Event.ApiSettings, rating);
                if (success.Item1)
                {
                    // Show Message
                    await this.DialogService.DisplayAlert(this.Localizer.PopupRatingSuccessTitle, this.Model.ItemRating == 0 ? this.Localizer.PopupRatingSuccessMessage : this.Localizer.PopupRatingSuccessUpdateMessage, this.Localizer.ButtonLabelOk);
                    // Update Local Rating
                    this.Model.ItemRating = this.ItemRating;
                }
                else
                {
                    // Show Message
                    await this.DialogService.DisplayAlert(this.Localizer.PopupRatingFailTitle, this.Localizer.PopupRatingFailMessage, this.Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                // Show an error Alert
                await this.DialogService.DisplayAlert(this.Localizer.PopupNetworkTimeoutTitle, this.Localizer.PopupNetworkTimeoutMessage, this.Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                // Show an error Alert
                await this.DialogService.DisplayAlert(this.Localizer.PopupNetworkNoConnectionTitle, this.Localizer.PopupNetworkNoConnectionMessage, this.Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "AgendaDetailViewModel.ExecuteSendRatingAsync()", "(UNEXPECTED EXCEPTION)");
            }
        }

        /// <summary>
        /// Adds the session to the device calendar. Start and end are converted from the event time
        /// zone to the device time zone first.
        /// </summary>
        private async Task ExecuteAddToCalendarCommandAsync()
        {
            try
            {
                // Calculate Local Time
                DateTime localDateTime = TimeZoneInfo.ConvertTime(this.Model.DateTime, EventViewModel.Current.EventTimeZone, TimeZoneInfo.Local);
                // Duration is in minutes, so a duration of 90 gives an end time 1 h 30 min after
                // the start.
                DateTime localEndDateTime = localDateTime + new TimeSpan(0, this.Model.Duration, 0);
                // Launch Add Item
                if (!await CalendarManager.AddToCalendar(new CalendarEvent
                {
                    Name = Title,
                    Location = Location,
                    Description = Description,
                    AllDay = false,
                    Start = localDateTime,
                    End = localEndDateTime,
                })) return;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, $"{nameof(AgendaDetailViewModel)}.{nameof(ExecuteAddToCalendarCommandAsync)}()", $"Calendar Item Name: {Title}");
                await this.DialogService.DisplayAlert(this.Localizer.PopupCalendarAddItemFailTitle, this.Localizer.PopupCalendarAddItemFailMessage, this.Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// This method will test the supplied search string if any of the data elements in the page contain the matching text being searched.
        /// </summary>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public bool IsSearchMatch(string searchString)
        {
            string upperSearchString = searchString?.ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(upperSearchString)
                || (!string.IsNullOrWhiteSpace(this.Title) && this.Title.ToUpperInvariant().Contains(upperSearchString))
                || (!string.IsNullOrWhiteSpace(this.Description) && this.Description.ToUpperInvariant().Contains(upperSearchString))
                || (this.Speakers != null && this.Speakers.Any(p => p.FullName != null && p.FullName.ToUpperInvariant().Contains(upperSearchString)))
                || (!string.IsNullOrWhiteSpace(this.Location) && this.Location.ToUpperInvariant().Contains(upperSearchString)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This element is present for Binding.
        /// </summary>
        public bool IsLoadMoreButton
        {
            get { return this._isLoadMoreButton; }
            set
            {
                if (this._isLoadMoreButton == value) return;

                this._isLoadMoreButton = value;
                this.RaisePropertyChanged("IsLoadMoreButton");
            }
        }

        #endregion
    }
}
