/*
 * Wraps one scheduled activity for display. Its text fields pass through the localizer, and its
 * date supplies the group labels and the sort key that grouped, searchable lists use. A command
 * copies the activity into the device calendar. Every property reads the base class's Model, so a
 * model must be assigned before any property is read; the background image is taken from the
 * model's parent.
 */
namespace LorviTix.ViewModel
{
    using LorviTix.Api;
    using LorviTix.Model;
    using LorviTix.UI;
    using Plugin.Calendars.Abstractions;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class ActivityDetailViewModel : PageViewModelBase<ActivityDetailModel>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel, IDateTimeViewModel, IDateTimeSpanViewModel
    {
        #region Constructors

        public ActivityDetailViewModel()
            : base()
        {

        }

        #endregion

        #region Page View Model Members

        public override string PageName => Localizer.PageNameActivityDetails;

        #endregion

        #region Object Properties

        public ScheduleType ScheduleType => Model.ScheduleType;
        public string Title => Localizer.GetLocalizedString(Model.Title);
        public string Location => Localizer.GetLocalizedString(Model.Location);
        public string Details => Localizer.GetLocalizedString(Model.Details);
        public int Duration => Model.Duration;
        /// <summary>
        /// HasDetails and HasLocation test the localized strings, not the raw model values, so they
        /// follow whatever GetLocalizedString returns.
        /// </summary>
        public bool HasDetails => !string.IsNullOrWhiteSpace(Details);
        public bool HasLocation => !string.IsNullOrWhiteSpace(Location);
        public ImageSource BackgroundImage => Model.Parent.PageBackgroundImage;
        public DateTime DateTime => Model.DateTime;
        public string GroupLabel => DayLanguageDisplayConverter.ConvertString(DateTime);
        public string GroupSubLabel => DateLanguageDisplayConverter.ConvertString(DateTime);
        /// <summary>
        /// The DateTime is boxed as object, so sorting compares activities by the model's time
        /// exactly as stored, before any time-zone conversion.
        /// </summary>
        public object SortKey => Model.DateTime;


        private bool _isLoadMoreButton;



        #endregion

        #region Commands

        private ICommand _addToCalendarCommand;

        public ICommand AddToCalendarCommand => _addToCalendarCommand ?? (_addToCalendarCommand = new Command(async () => await ExecuteAddToCalendarCommandAsync()));
        #endregion

        #region Calendars

        private async Task ExecuteAddToCalendarCommandAsync()
        {
            try
            {
                // Model.DateTime is treated as a time in the event's zone and converted to the
                // device's local zone. For example, 14:00 in an event zone at UTC−5 becomes 20:00
                // on a device at UTC+1.
                var start = TimeZoneInfo.ConvertTime(Model.DateTime, EventViewModel.Current.EventTimeZone, TimeZoneInfo.Local);
                // Duration counts minutes: a value of 90 puts the end one and a half hours after
                // the converted start.
                var end = start + new TimeSpan(0, Model.Duration, 0);

                await CalendarManager.AddToCalendar(new CalendarEvent()
                {
                    Name = Title,
                    Location = Location,
                    Description = Details,
                    AllDay = false,
                    Start = start,
                    End = end
                });
            }
            catch (Exception ex)
            {
                // A failure in the time conversion or in the calendar call is reported together
                // with the activity title for context. The exception is not rethrown.
                App.ReportError(ex, true, "ActivityDetailViewModel.ExecuteAddToCalendarCommandAsync()", string.Concat("Calendar Item Name: ", Title));

                // Inform the user that the add calendar item process failed
                await DialogService.DisplayAlert(Localizer.PopupCalendarAddItemFailTitle, Localizer.PopupCalendarAddItemFailMessage, Localizer.ButtonLabelOk);
            }
        }

        #endregion

        #region Searching

        public bool IsSearchMatch(string searchString)
        {
            // Both sides are upper-cased with the invariant culture, which makes matching
            // case-insensitive: "conf" matches the title "Conference". A null or whitespace search
            // string matches every activity.
            string upperSearchString = searchString?.ToUpperInvariant();

            if (string.IsNullOrWhiteSpace(upperSearchString) ||
                (!string.IsNullOrWhiteSpace(Title) && Title.ToUpperInvariant().Contains(upperSearchString)) ||
                (!string.IsNullOrWhiteSpace(Details) && Details.ToUpperInvariant().Contains(upperSearchString)) ||
                (!string.IsNullOrWhiteSpace(Location) && Location.ToUpperInvariant().Contains(upperSearchString)))
                return true;

            return false;
        }

        public bool IsLoadMoreButton
        {
            get { return _isLoadMoreButton; }
            set
            {
                // An assignment of the current value returns early, so bindings receive no
                // redundant PropertyChanged.
                if (_isLoadMoreButton == value)
                    return;

                _isLoadMoreButton = value;
                RaisePropertyChanged(nameof(IsLoadMoreButton));
            }
        }
        #endregion
    }
}
