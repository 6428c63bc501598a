/*
 * Presents one housing entry of the schedule: localized title and details, time, location and
 * phone number. Has flags let the page hide empty fields, and two commands open the location in
 * maps or dial the number.
 */
using System;
using System.Windows.Input;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// A hotel check-in or check-out of the user's schedule.
    /// </summary>
    public class HousingDetailViewModel : PageViewModelBase<HousingDetailModel>
    {
        private ICommand _launchMapCommand;
        private ICommand _callPhoneNumberCommand;

        public override string PageName => Localizer.PageNameHousingDetails;

        public string Title => Localizer.GetLocalizedString(Model.Title);

        public DateTime DateTime => Model.DateTime;

        public string Details => Localizer.GetLocalizedString(Model.Details);

        public bool HasDetails => !string.IsNullOrWhiteSpace(Details);

        public string Location => Model.Location;

        public bool HasLocation => !string.IsNullOrWhiteSpace(Location);

        public string PhoneNumber => Model.PhoneNumber;

        public bool HasPhoneNumber => !string.IsNullOrWhiteSpace(PhoneNumber);

        public ImageSource BackgroundImage => Model.Parent.PageBackgroundImage;

        /// <summary>
        /// Both commands are built on first use and kept, and they pass the current Location and
        /// PhoneNumber to the shared map and call helpers.
        /// </summary>
        public ICommand LaunchMapCommand => _launchMapCommand ?? (_launchMapCommand = new Command(async () => await this.OpenMapAsync(Location)));

        public ICommand CallPhoneNumberCommand => _callPhoneNumberCommand ?? (_callPhoneNumberCommand = new Command(async () => await this.CallAsync(PhoneNumber)));
    }
}
