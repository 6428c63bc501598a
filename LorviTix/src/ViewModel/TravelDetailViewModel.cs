using System;
using System.Collections.ObjectModel;
using System.Linq;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// The flights of an arrival or a departure of the user's schedule.
    /// </summary>
    public class TravelDetailViewModel : PageViewModelBase<TravelDetailModel>
    {
        public override string PageName => Localizer.PageNameTravelDetails;

        public override void Init(object initData)
        {
            base.Init(initData);
            Legs = new ObservableCollection<TravelLegViewModel>(Model.Legs.Select(p => new TravelLegViewModel(p)));
        }

        public string Title => Localizer.GetLocalizedString(Model.Title);

        public DateTime DateTime => Model.DateTime;

        /// <summary>
        /// The airport the first flight leaves from.
        /// </summary>
        public string Departure => Model.Legs.FirstOrDefault()?.DepartureAirport;

        public ObservableCollection<TravelLegViewModel> Legs { get; private set; }

        public ImageSource BackgroundImage => Model.Parent.PageBackgroundImage;
    }
}
