/*
 * Rebuilds the page's session list in code each time its view model reports a data update: one day
 * card per group, then one tappable schedule card per session in that group. OnAppearing attaches
 * the handler only once, because the page can appear many times. UpdateSessions clears and refills
 * the stack unless HTML content is in use, then scrolls back to the top.
 */
using LorviTix.UI;
using LorviTix.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySessionsView : EventPageViewBase
    {
        /// <summary>
        /// Set once the handler is attached, so repeated appearances don't add duplicate
        /// subscriptions that would rebuild the list several times per update.
        /// </summary>
        bool _registeredForDataUpdate = false;
        public MySessionsView() 
        {
            InitializeComponent();
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The direct cast throws if BindingContext isn't a MySessionsViewModel here, whereas
            // UpdateSessions checks with as.
            if (_registeredForDataUpdate == false)
            {
               ((MySessionsViewModel)this.BindingContext).OnDataUpdateComplete += UpdateSessions;
               _registeredForDataUpdate = true;
            }
        }

        private void UpdateSessions(object sender, EventArgs e)
        {
            MySessionsViewModel vm = this.BindingContext as MySessionsViewModel;
            if (vm != null)
            {
                // Returning here leaves the existing cards as they are and also skips the scroll
                // reset at the end.
                if(vm.IsUsingHtmlContent)
                {
                    // Don't update the sessionList
                    return;
                }

                // Clearing first makes each update replace the cards rather than append to them.
                sessionList.Children.Clear();
                foreach (var dayGroup in vm.FilteredGroupedList)
                {
					DayCard dayCard = new DayCard() { Margin = 5, Day = dayGroup.GroupLabel, Date = dayGroup.GroupSubLabel };
                    sessionList.Children.Add(dayCard);
					foreach (var sessionCategory in dayGroup)
					{
						ScheduleCard scheduleCard = new ScheduleCard()
						{
							Margin = new Thickness(5, 0, 5, 5),
							Time = TimeSpanDisplayConverter.ConvertString(sessionCategory.DateTime, sessionCategory.Duration),
							Title = sessionCategory.Title,
							Details = sessionCategory.Location,
							BindingContext = sessionCategory,
							IndicateNavigation = true,
						};

                        // A tap runs the view model's command with this session as the parameter.
                        scheduleCard.GestureRecognizers.Add(new TapGestureRecognizer() 
                        { 
                            Command = vm.ItemSelectedCommand,
                            CommandParameter = sessionCategory,
                            BindingContext = vm
                        });

                        // The icon is bound rather than copied, so it follows later changes to the
                        // session's RegistrationStatusIcon.
                        Binding iconBinding = new Binding() 
                        { 
                            Path = "RegistrationStatusIcon",
                            Source = sessionCategory
                        };
                        scheduleCard.SetBinding(ScheduleCard.IconProperty, iconBinding);

                        sessionList.Children.Add(scheduleCard);
					}
                }
            }

            // Reached even when vm is null; the scroll task is not awaited.
            scrollView.ScrollToAsync(0, 0, false);
        }
	}

}
