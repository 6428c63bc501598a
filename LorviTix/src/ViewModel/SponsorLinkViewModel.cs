/*
 * Holds one sponsor banner: a link address and raw image bytes set by callers. GenerateImage turns
 * the bytes into a displayable image and a height that keeps the picture's aspect ratio at full
 * screen width. GenerateImage must run after ImageData is set, because SponsorImage has a private
 * setter and is produced nowhere else. The command opens the link through the platform launcher,
 * or shows an alert when the link is blank or opening it fails.
 */
namespace LorviTix.ViewModel
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Essentials;

    public class SponsorLinkViewModel : ViewModelBase
    {
        #region Object Properties

        private string _linkUrl;
        public string LinkUrl
        {
            get { return _linkUrl; }
            set
            {
                if (string.Equals(_linkUrl, value, StringComparison.Ordinal)) return;
                _linkUrl = value;
                RaisePropertyChanged(nameof(LinkUrl));
            }
        }

        private byte[] _imageData;
        public byte[] ImageData
        {
            get { return _imageData; }
            set
            {
                // object.Equals compares byte arrays by reference, so a different array holding
                // the same bytes still counts as a change.
                if (object.Equals(_imageData, value)) return;
                _imageData = value;
                RaisePropertyChanged(nameof(ImageData));
            }
        }

        private double _imageHeight = 0.0;
        public double ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                if (_imageHeight == value) return;
                _imageHeight = value;
                RaisePropertyChanged(nameof(ImageHeight));
            }
        }

        private ImageSource _sponsorImage;
        public ImageSource SponsorImage
        {
            get { return _sponsorImage; }
            private set
            {
                if (object.Equals(_sponsorImage, value)) return;
                _sponsorImage = value;
                RaisePropertyChanged(nameof(SponsorImage));
            }
        }

        #endregion

        #region Commands

        private ICommand _navigateToWebsiteCommand;

        public ICommand NavigateToWebsiteCommand => _navigateToWebsiteCommand ?? (_navigateToWebsiteCommand = new Command(async () => await ExecuteNavigateToWebsiteAsync()));

        #endregion

        #region Image Methods

        public void GenerateImage()
        {
            // With null data nothing changes, and the previous image and height remain. Otherwise
            // the height is screen width times Item2 divided by Item1: a 1200×300 image on a
            // 400-wide screen gets height 400 × 300 / 1200 = 100. The stream factory reads
            // ImageData at load time, not at this call.
            if (ImageData != null)
            {
                // Get image dimensions
                Tuple<int, int> dimensions = DependencyService.Get<IImageInfo>().GetImageWidthAndHeight(ImageData);

                // Maintain the aspect ratio
                ImageHeight = App.ScreenWidth * ((double)dimensions.Item2 / dimensions.Item1);

                // Create image
                SponsorImage = ImageSource.FromStream(() => new System.IO.MemoryStream(ImageData));
            }
        }

        #endregion

        #region Navigation

        private async Task ExecuteNavigateToWebsiteAsync()
        {
            try
            {
                // A blank link is not treated as an error: the user gets an alert and the method
                // returns without reporting.
                if (string.IsNullOrWhiteSpace(LinkUrl))
                {
                    // Alert the user that there is no URL
                    await DialogService.DisplayAlert(Localizer.PopupNoUrlTitle, Localizer.PopupNoUrlMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // The adjusted address is passed to the Uri constructor, which throws
                // UriFormatException on a malformed string; the catch below handles that.
                await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(LinkUrl)));
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, "SponsorLinkViewModel.ExecuteNavigateToWebsiteAsync()", string.Concat("Website Address: ", LinkUrl));

                // Notify the user that the navigation failed
                await DialogService.DisplayAlert(Localizer.PopupUrlNavigationFailTitle, Localizer.PopupUrlNavigationFailMessage, Localizer.ButtonLabelOk);
            }
        }

        #endregion
    }
}
