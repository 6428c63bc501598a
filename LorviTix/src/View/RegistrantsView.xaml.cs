/*
 * Rebuilds the registrant list by hand each time the page's binding context changes. When the
 * context is a RegistrantsViewModel, it clears the container and adds one ScheduleCard per entry
 * in RegistrantList. Each card's tap runs the view model's ItemSelectedCommand for that
 * registrant, and the card's colours and icon are bound to the registrant. Afterwards the scroll
 * view jumps back to the top without animation.
 */
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrantsView : EventPageViewBase
	{
		public RegistrantsView ()
		{
			InitializeComponent ();
		}
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            //setting up the list items

            if (BindingContext != null)
            {
                // The as cast yields null for any other context type, so such a context leaves the
                // existing cards in place.
                RegistrantsViewModel registrantsViewModel = BindingContext as RegistrantsViewModel;

                if (registrantsViewModel != null)
                {
                    // Clearing first stops repeated context changes from stacking duplicate cards.
                    registrantList.Children.Clear();
                    foreach (RegistrantDetailViewModel registrant in registrantsViewModel.RegistrantList)
                    {
                        // Title and Details are copied once, so later changes to Name or
                        // MobileNumber do not reach the card, unlike the bound colours and icon.
                        UI.ScheduleCard registrantCard = new UI.ScheduleCard
                        {
                            Margin = new Thickness(5, 0, 5, 5),
                            Title = registrant.Name,
                            Details = registrant.MobileNumber,
                            BindingContext = registrant
                        };

                        //adding a tap gesture to the card
                        registrantCard.GestureRecognizers.Add(new TapGestureRecognizer()
                        {
                            Command = registrantsViewModel.ItemSelectedCommand,
                            CommandParameter = registrant,
                            BindingContext = registrantsViewModel
                        });

                        //changing all the colors of the RegistrantDetailViewModel's card
                        Binding textColorBinding = new Binding
                        {
                            Path = "ListTextColor",
                            Source = registrant
                        };
                        // Each binding names registrant as its Source, so colours and icon follow that
                        // registrant's properties.
                        registrantCard.SetBinding(UI.ScheduleCard.TextColorProperty, textColorBinding);

                        Binding cardColorBinding = new Binding
                        {
                            Path = "ListCardColor",
                            Source = registrant
                        };
                        registrantCard.SetBinding(UI.ScheduleCard.CardColorProperty, cardColorBinding);

                        //changing the icon to let users know the sync status of their profile/registration
                        Binding registrationStatusIcon = new Binding
                        {
                            Path = "RegistrationStatusIcon",
                            Source = registrant
                        };
                        registrantCard.SetBinding(UI.ScheduleCard.IconProperty, registrationStatusIcon);
                        registrantList.Children.Add(registrantCard);
                    }
                }
            }
            // This runs even when the context is null or of another type, and the returned task is
            // not awaited.
            scrollView.ScrollToAsync(0, 0, false);
        }
	}
}
