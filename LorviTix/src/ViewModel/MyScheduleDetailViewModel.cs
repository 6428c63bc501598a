/*
 * Wraps one schedule detail model, handed over through Init, as a row for a schedule list. Every
 * display, search, sort and grouping member reads that model, so Init must run first and must
 * receive an IScheduleDetailModel. The time text, localized strings, icon, group labels and sort
 * key all come from the model's values. The icon is chosen from the schedule type on first read
 * and cached.
 */
using System;
using System.Linq;
using LorviTix.Api;
using LorviTix.Model;
using LorviTix.UI;
using FreshMvvm;

namespace LorviTix.ViewModel
{
    public class MyScheduleDetailViewModel : PageViewModelBase, ISearchableViewModel, ISortableViewModel, IGroupableViewModel, IDateTimeViewModel
    {
        /// <summary>
        /// Set only by Init through an "as" cast. It stays null until Init runs, or if initData is
        /// another type, and each getter below dereferences it.
        /// </summary>
        IScheduleDetailModel _model;
        public MyScheduleDetailViewModel()
        {
        }

        public override string PageName => string.Empty;

        public override void Init(object initData)
        {
            base.Init(initData);

            _model = initData as IScheduleDetailModel;
        }


        public  ScheduleType ScheduleType => _model.ScheduleType;

        public string Time
        {
            get
            {
                // A zero or negative duration shows only the date. A positive duration shows a
                // span that starts at DateTime.
                if (_model.Duration <= 0)
                {
                    return DateLanguageDisplayConverter.ConvertString(_model.DateTime);
                }
                else
                {
                    return TimeSpanDisplayConverter.ConvertString(_model.DateTime, _model.Duration);
                }
            }
        }

        public string Title
        {
            get
            {
                return Localizer.GetLocalizedString(_model.Title);
            }
        }

        public string Details
        {
            get
            {
                return Localizer.GetLocalizedString(_model.Details);
            }
        }

        /// <summary>
        /// Filled on the first read of ScheduleIcon and never reset, so later changes to the
        /// model's type or waitlist state do not change the icon.
        /// </summary>
        FontIconViewModel _fontIcon;
        public FontIconViewModel ScheduleIcon
        {
            get
            {
                if (_fontIcon == null)
                {
                    switch (ScheduleType)
                    {
                        case ScheduleType.Travel:
                            _fontIcon = Icon.Travel;
                            break;

                        case ScheduleType.Housing:
                            _fontIcon = Icon.Housing;
                            break;

                        case ScheduleType.Agenda:
                            _fontIcon = Icon.Agenda;
                            break;

                        case ScheduleType.Activity:
                            _fontIcon = Icon.Activity;
                            break;

                        // Finds the entry in MySessions.MySchedules whose Id matches the session's
                        // Schedule.Id. A positive WaitlistPosition picks the waitlist icon, and
                        // the break leaves the switch. A non-session model, no match, or position
                        // 0 falls through to Sessions.
                        case ScheduleType.Session:
                            var mySession = _model as SessionDetailModel;
                            if(mySession != null)
                            {
                                var mySchedule = mySession.MySessions.MySchedules.Where(p => p.Id == mySession.Schedule.Id).FirstOrDefault();
                                if (mySchedule != null && mySchedule.MyScheduleItem.WaitlistPosition > 0)
                                {
                                    _fontIcon = Icon.RegistrationWaitlistConfirmed;
                                    break;
                                }
                            }
                            
                            _fontIcon = Icon.Sessions;
                            break;
                    }

                    // Schedule types without a case leave the cache null and get the Agenda icon.
                    if (_fontIcon == null)
                    {
                        _fontIcon = Icon.Agenda;
                    }
                }

                return _fontIcon;
            }
        }

        public DateTime DateTime => _model.DateTime;

        /// <summary>
        /// The group label, sublabel and SortKey all derive from the same model DateTime.
        /// </summary>
        public string GroupLabel => DayLanguageDisplayConverter.ConvertString(DateTime);
        
        public string GroupSubLabel => DateLanguageDisplayConverter.ConvertString(DateTime);

        public object SortKey => _model.DateTime;

        public IScheduleDetailModel GetModel()
        {
            return _model;
        }

        public bool IsSearchMatch(string searchString)
        {
            // A null or whitespace search matches every item. Otherwise it does a case-insensitive
            // substring test on the localized Title or Details, so "key" matches a Title of
            // "Keynote".
            var searchStringUpper = searchString?.ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(searchStringUpper) ||
                (!string.IsNullOrWhiteSpace(Title) && Title.ToUpperInvariant().Contains(searchStringUpper)) ||
                (!string.IsNullOrWhiteSpace(Details) && Details.ToUpperInvariant().Contains(searchStringUpper)))
            {
                return true;
            }

            return false;
        }


        bool _isLoadMoreButton;
		public bool IsLoadMoreButton
		{
			get
			{
				return _isLoadMoreButton;
			}
			set
			{
				// Skips raising PropertyChanged when the value is unchanged.
				if (_isLoadMoreButton == value)
				{
					return;
				}

				_isLoadMoreButton = value;
				RaisePropertyChanged(nameof(IsLoadMoreButton));
			}
		}
    }
}
