using LorviTix.UI;
using LorviTix.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class ExhibitionsView : EventPageViewBase
    {
        /// <summary>
        /// Guards against subscribing again on every show, since OnAppearing runs each time and
        /// extra handlers would rebuild the list once per subscription.
        /// </summary>
        bool _registeredForDataUpdate = false;
        public ExhibitionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindingContext must already be an ExhibitionsViewModel on first appearance, or the
        /// subscription below throws.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // register after the appearing animation is complete
            if (_registeredForDataUpdate == false)
            {
                (BindingContext as ExhibitionsViewModel).OnDataUpdateComplete += new EventHandler(UpdateExhibitions);
                _registeredForDataUpdate = true;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch: one DayCard per group, then one card per item in that
        /// group.
        /// </summary>
        private void UpdateExhibitions(object sender, EventArgs e)
        {
            var vm = BindingContext as ExhibitionsViewModel;
            if (vm != null)
            {
                // The stacked list is hidden while HTML content is shown, so it is left as is.
                if (vm.IsUsingHtmlContent)
                    return;

                exhibitionList.Children.Clear();
                foreach (var group in vm.FilteredGroupedList)
                {
                    DayCard card = new DayCard
                    {
                        Margin = 5,
                        Day = group.GroupLabel,
                        Date = group.GroupSubLabel
                    };
                    exhibitionList.Children.Add(card);

                    foreach (ExhibitionDetailViewModel item in group)
                    {
                        SessionCard fixtureCard = new SessionCard();
                        // There is no top margin because the stack has zero spacing, so each
                        // card's 5 bottom margin keeps cards 5 apart.
                        fixtureCard.Margin = new Thickness(5, 0, 5, 5);
                        fixtureCard.Time = TimeSpanDisplayConverter.ConvertString(item.DateTime, item.Duration);
                        fixtureCard.Title = item.Title;
                        fixtureCard.Details = item.Location;
                        fixtureCard.BindingContext = item;
                        fixtureCard.IndicateNavigation = true;
                        fixtureCard.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.ItemSelectedCommand, CommandParameter = item, BindingContext = vm });
                        
                        Binding attendeeIconBinding = new Binding()
                        {
                            Path = "RegistrationStatusIcon",
                            Source = item
                        };
                        fixtureCard.SetBinding(SessionCard.IconProperty, attendeeIconBinding);
                        // The icon binding above can follow later changes, but this visibility is
                        // decided only once, when the card is built.
                        var display = DevicePlatform != DevicePlatformType.Unknown;
                        fixtureCard.DisplayIcon(!string.IsNullOrEmpty(item.RegistrationStatusIcon) && display);
                        exhibitionList.Children.Add(fixtureCard);
                    }
                }
            }

            // Shows the rebuilt list from the top. This is not awaited, and it also runs when the
            // view model is missing.
            scrollView.ScrollToAsync(0, 0, false);
        }
    }
}
