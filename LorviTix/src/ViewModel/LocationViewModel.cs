/*
 * Presents a location: localized name and description, an optional map image decoded from Base64
 * text in the model, a web address, a map address and a phone number, each with a flag for showing
 * it. Each launch command sets its IsNavigating flag while the launch runs and then keeps the
 * helper's result. ViewIsAppearing clears all three flags when the page shows again.
 */
using System;
using System.IO;
using System.Windows.Input;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Where an agenda item or session takes place: its map, web site, address and phone number.
    /// </summary>
    public class LocationViewModel : PageViewModelBase<LocationModel>
    {
        private bool _isNavigatingToUrl;
        private bool _isNavigatingToMapAddress;
        private bool _isNavigatingToPhone;
        private ICommand _launchMapImageCommand;
        private ICommand _launchUrlCommand;
        private ICommand _launchMapAddressCommand;
        private ICommand _launchPhoneCommand;

        public override string PageName => Localizer.PageNameLocation;

        /// <summary>
        /// Runs each time the page shows, so every flag is false again after the user comes back
        /// from a launched app.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            IsNavigatingToUrl = false;
            IsNavigatingToMapAddress = false;
            IsNavigatingToPhone = false;
        }

        public string Name => Localizer.GetLocalizedString(Model.Name);

        public string Description => Localizer.GetLocalizedString(Model.Description);

        public bool HasDetails => !string.IsNullOrWhiteSpace(Description);

        public ImageSource BackgroundImage => EventViewModel.Current.EventBackgroundImage;

        public bool HasMapImage => !string.IsNullOrWhiteSpace(Model.MapImageData);

        /// <summary>
        /// Each time the image is loaded, the stream factory decodes MapImageData again into a
        /// fresh MemoryStream. The result is null when there is no map data, and text that is not
        /// Base64 throws FormatException when the stream is requested.
        /// </summary>
        public ImageSource MapImageSource => HasMapImage ? ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Model.MapImageData))) : null;

        public string URLName => Model.URLName;

        public bool HasUrl => !string.IsNullOrWhiteSpace(URLName);

        public string MapAddress => Model.MapAddress;

        public bool HasMapAddress => !string.IsNullOrWhiteSpace(MapAddress);

        public string PhoneNumber => Model.PhoneNumber;

        public bool HasPhoneNumber => !string.IsNullOrWhiteSpace(PhoneNumber);

        public bool IsNavigatingToUrl { get => _isNavigatingToUrl; set => SetProperty(ref _isNavigatingToUrl, value); }

        public bool IsNavigatingToMapAddress { get => _isNavigatingToMapAddress; set => SetProperty(ref _isNavigatingToMapAddress, value); }

        public bool IsNavigatingToPhone { get => _isNavigatingToPhone; set => SetProperty(ref _isNavigatingToPhone, value); }

        /// <summary>
        /// Shows the map full screen.
        /// </summary>
        public ICommand LaunchMapImageCommand => _launchMapImageCommand ?? (_launchMapImageCommand = new Command(async () =>
            await CoreMethods.PushPageModel<ImageViewModel>(new ImageModel { PageName = Model.Name, ImageData = Model.MapImageData })));

        /// <summary>
        /// The flag goes true before the await and then takes the helper's result. It stays true
        /// only after a successful launch, until ViewIsAppearing clears it.
        /// </summary>
        public ICommand LaunchUrlCommand => _launchUrlCommand ?? (_launchUrlCommand = new Command(async () =>
        {
            IsNavigatingToUrl = true;
            IsNavigatingToUrl = await this.LaunchAsync(AppMethods.GetValidUrl(URLName), Localizer.PopupLaunchUrlFailTitle, Localizer.PopupLaunchUrlFailMessage);
        }));

        public ICommand LaunchMapAddressCommand => _launchMapAddressCommand ?? (_launchMapAddressCommand = new Command(async () =>
        {
            // Same pattern as the web link: true during the call, then the result of OpenMapAsync.
            IsNavigatingToMapAddress = true;
            IsNavigatingToMapAddress = await this.OpenMapAsync(MapAddress);
        }));

        public ICommand LaunchPhoneCommand => _launchPhoneCommand ?? (_launchPhoneCommand = new Command(async () =>
        {
            // Same pattern again, using the result of CallAsync.
            IsNavigatingToPhone = true;
            IsNavigatingToPhone = await this.CallAsync(PhoneNumber);
        }));
    }
}
