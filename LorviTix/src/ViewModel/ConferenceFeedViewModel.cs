/*
 * Shows conference posts whose display window contains the event's current time, and asks the API
 * for fresh data every 120 seconds while the page is visible. OnDataUpdated rebuilds FeedList from
 * Model.Items. A timer started on each appearance keeps requesting updates until the page has
 * disappeared.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using LorviTix.Data;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class ConferenceFeedViewModel : DataUpdatePageViewModelBase<ConferenceFeedModel>
    {
        #region Fields

        private ObservableCollection<ConferencePostViewModel> _feedList = new ObservableCollection<ConferencePostViewModel>();
        /// <summary>
        /// Set on appear and cleared on disappear. It is the timer callback's result, so it decides
        /// whether the timer fires again.
        /// </summary>
        private bool _isVisible;

        #endregion

        #region Constructor / Destructor

        public ConferenceFeedViewModel()
            :base(true)
        {
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            _isVisible = true;
            // Device.StartTimer calls back every 120 seconds for as long as the callback returns
            // true, so the timer stops at the first tick after the page disappears.
            Device.StartTimer(TimeSpan.FromSeconds(120), () =>
               {
                   return OnTimerElapsed();
               });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            _isVisible = false;
        }

        #endregion

        #region Properties

        public ObservableCollection<ConferencePostViewModel> FeedList
        {
            get
            {
                return _feedList;
            }
            set
            {
                // Assigning the same collection instance raises no notification.
                if (object.Equals(FeedList, value))
                    return;

                _feedList = value;

                RaisePropertyChanged("FeedList");
            }
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            UpdateFeedList();

            RaisePropertyChanged("ShowBackgroundImage");
            RaisePropertyChanged("BackgroundImage");

            //  Return completed task.
            await Task.Delay(0);
        }

        private bool OnTimerElapsed()
        {
            UpdateDataFromApi(true, false, false);

            return _isVisible;
        }

        private void UpdateFeedList()
        {
            FeedList.Clear();

            foreach (ConferencePostModel item in Model.Items)
            {
                DateTime now = Model.Event.EventTimeNow;

                // A post shows only when now is strictly after DisplayDate and it either never
                // expires or now is strictly before ExpirationDate. For example, with a window
                // from 09:00 to 12:00, the post shows at 10:00 but not at exactly 12:00.
                if (now > item.DisplayDate)
                {
                    if (item.DoesExpire == false ||
                        now < item.ExpirationDate)
                    {
                        FeedList.Add(new ConferencePostViewModel(item));
                    }
                }
            }
        }

        #endregion
    }
}
