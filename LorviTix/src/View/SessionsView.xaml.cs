/*
 * Builds the session schedule in code. When the bound SessionsViewModel raises its data-update
 * event, the card stack is cleared and refilled with a day card per group, each followed by a
 * schedule card per session, and the view is scrolled to the top. The handler is attached on the
 * first OnAppearing only.
 */
using LorviTix.UI;
using LorviTix.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionsView : EventPageViewBase
    {
        /// <summary>
        /// Keeps the handler from being added again each time the page reappears, which would
        /// rebuild the list once per extra subscription on every update.
        /// </summary>
        bool _registeredForDataUpdate = false;
        public SessionsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // register after the appearing animation is complete
            if (_registeredForDataUpdate == false)
            {
                (BindingContext as SessionsViewModel).OnDataUpdateComplete += new EventHandler(UpdateSessions);
                _registeredForDataUpdate = true;
            }
        }

        private void UpdateSessions(object sender, EventArgs e)
        {
            var vm = BindingContext as SessionsViewModel;
            if (vm != null)
            {
                // When the view model uses HTML content, the existing cards are left in place and
                // the scroll reset below is skipped as well.
                if (vm.IsUsingHtmlContent)
                    return;

                sessionList.Children.Clear();
                foreach (var group in vm.FilteredGroupedList)
                {
                    DayCard card = new DayCard
                    {
                        Margin = 5,
                        Day = group.GroupLabel,
                        Date = group.GroupSubLabel
                    };
                    sessionList.Children.Add(card);

                    foreach (SessionDetailViewModel item in group)
                    {
                        ScheduleCard sessionCard = new ScheduleCard();
                        sessionCard.Margin = new Thickness(5, 0, 5, 5);
                        sessionCard.Time = TimeSpanDisplayConverter.ConvertString(item.DateTime, item.Duration);
                        sessionCard.Title = item.Title;
                        sessionCard.Details = item.Location;
                        sessionCard.BindingContext = item;
                        sessionCard.IndicateNavigation = true;
                        // Tapping a card passes its session to the view model's
                        // ItemSelectedCommand.
                        sessionCard.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.ItemSelectedCommand, CommandParameter = item, BindingContext = vm });
                        
                        // The icon is bound rather than set once, so it can follow later changes
                        // to the session's RegistrationStatusIcon.
                        Binding attendeeIconBinding = new Binding()
                        {
                            Path = "RegistrationStatusIcon",
                            Source = item
                        };
                        sessionCard.SetBinding(ScheduleCard.IconProperty, attendeeIconBinding);
                        sessionList.Children.Add(sessionCard);
                    }
                }
            }

            // Jumps back to the top without animation, and the returned task is not awaited.
            scrollView.ScrollToAsync(0, 0, false);
        }
    }
}
