/*
 * Rebuilds the agenda's card list whenever the view model signals that a data update has finished.
 * The handler is attached once, on the first appearance. Each rebuild clears the list, adds a
 * DayCard for each group and a ScheduleCard for each of its items, and wires each card's tap to
 * the view model's selection command. It then scrolls back to the top.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorviTix.ViewModel;
using LorviTix.UI;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaView : EventPageViewBase
    {
        /// <summary>
        /// Guards against attaching the handler again each time the page reappears, which would
        /// rebuild the list several times per update.
        /// </summary>
        private bool _registeredForDataUpdate = false;

        public AgendaView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!_registeredForDataUpdate)
            {
                (BindingContext as AgendaViewModel).OnDataUpdateComplete += UpdateAgenda;
                _registeredForDataUpdate = true;
            }
        }

        private void UpdateAgenda(object sender, System.EventArgs e)
        {
            if (BindingContext is AgendaViewModel vm)
            {
                // In HTML mode the list is left untouched, and returning here also skips the
                // scroll to the top.
                if (vm.IsUsingHtmlContent)
                {
                    return;
                }
                // Clearing first keeps repeated updates from stacking duplicate cards.
                agendaList.Children.Clear();
                foreach (var group in vm.FilteredGroupedList)
                {
                    DayCard dayCard = new DayCard
                    {
                        Margin = 5,
                        Day = group.GroupLabel,
                        Date = group.GroupSubLabel
                    };
                    agendaList.Children.Add(dayCard);
                    foreach (var item in group)
                    {
                        ScheduleCard card = new ScheduleCard
                        {
                            Margin = new Thickness(5, 0, 5, 5),
                            Time = TimeSpanDisplayConverter.ConvertString(item.DateTime, item.Duration),
                            Title = item.Title,
                            Details = item.Location,
                            Icon = item.ScheduleIcon,
                            BindingContext = item,
                            IndicateNavigation = true
                        };

                        // Add gesture for tap to start navigation
                        card.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = vm.ItemSelectedCommand,
                            CommandParameter = item,
                            BindingContext = vm
                        });

                        agendaList.Children.Add(card);
                    }
                }
            }
            // The scroll is not awaited and has no animation. It also runs when the binding
            // context is not an AgendaViewModel.
            scrollView.ScrollToAsync(0, 0, false);
        }
    }
}
