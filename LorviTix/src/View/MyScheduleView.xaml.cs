/*
 * Shows a schedule page whose card list is rebuilt each time the view model reports a data update.
 * On first appearance the page subscribes once to the view model's update event. Each update
 * clears the stack and adds a day card for each group, followed by one tappable schedule card for
 * each entry in that group, and then scrolls back to the top.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LorviTix.ViewModel;
using LorviTix.UI;

using System;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyScheduleView : EventPageViewBase
    {
        /// <summary>
        /// Stops later appearances from attaching the handler again, which would rebuild the list
        /// more than once per update.
        /// </summary>
        bool _registeredForDataUpdate;

        public MyScheduleView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The hard cast throws InvalidCastException if BindingContext is not a
            // MyScheduleViewModel by the first appearance.
            if (!_registeredForDataUpdate)
            {
                ((MyScheduleViewModel)BindingContext).OnDataUpdateComplete += UpdateMySchedule;
                _registeredForDataUpdate = true;
            }
        }

        void UpdateMySchedule(object sender, EventArgs e)
        {
            MyScheduleViewModel viewModel = BindingContext as MyScheduleViewModel;

            if (viewModel != null)
            {
                // Remove all events
                scheduleList.Children.Clear();

                // Rebuild schedule
                foreach (GroupViewModel<MyScheduleDetailViewModel> myScheduleGroup in viewModel.FilteredGroupedList)
                {
                    // Add Date
                    DayCard dayCard = new DayCard()
                    {
                        Margin = 5,
                        Day = myScheduleGroup.GroupLabel,
                        Date = myScheduleGroup.GroupSubLabel
                    };
                    scheduleList.Children.Add(dayCard);

                    // Each entry card is added right after its day card, so the stack reads date,
                    // its entries, then the next date.
                    foreach (MyScheduleDetailViewModel myScheduleDetail in myScheduleGroup)
                    {
                        ScheduleCard scheduleCard = new ScheduleCard()
                        {
                            Margin = new Thickness(5, 0, 5, 5),
                            Time = myScheduleDetail.Time,
                            Title = myScheduleDetail.Title,
                            Details = myScheduleDetail.Details,
                            Icon = myScheduleDetail.ScheduleIcon,
                            BindingContext = myScheduleDetail,
                            IndicateNavigation = true
                        };
                        // A tap runs the view model's ItemSelectedCommand with this entry as the
                        // parameter.
                        scheduleCard.GestureRecognizers.Add(new TapGestureRecognizer()
                        {
                            Command = viewModel.ItemSelectedCommand,
                            CommandParameter = myScheduleDetail,
                            BindingContext = viewModel
                        });
                        scheduleList.Children.Add(scheduleCard);
                    }
                }
            }
            // Runs even when the context check fails; the task is not awaited, and false means the
            // scroll jumps without animation.
            scrollView.ScrollToAsync(0, 0, false);
        }
    }
}
