using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Hands an address, a phone number or a map search to the device's apps. A failure is
    /// reported and shown to the user, and false is returned.
    /// </summary>
    public static class LaunchExtensions
    {
        public static async Task<bool> LaunchAsync(this ViewModelBase viewModel, string uri, string failTitle, string failMessage)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(uri));
                return true;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, $"{viewModel.GetType().Name}.{nameof(LaunchAsync)}()", uri);
                await viewModel.DialogService.DisplayAlert(failTitle, failMessage, viewModel.Localizer.ButtonLabelOk);
                return false;
            }
        }

        /// <summary>
        /// Searches the maps app for the address.
        /// </summary>
        public static Task<bool> OpenMapAsync(this ViewModelBase viewModel, string address)
        {
            return viewModel.LaunchAsync("geo:0,0?q=" + Uri.EscapeDataString(address ?? string.Empty), viewModel.Localizer.PopupLaunchMapFailTitle, viewModel.Localizer.PopupLaunchMapFailMessage);
        }

        public static async Task<bool> CallAsync(this ViewModelBase viewModel, string phoneNumber)
        {
            try
            {
                PhoneDialer.Open(phoneNumber);
                return true;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, true, $"{viewModel.GetType().Name}.{nameof(CallAsync)}()", phoneNumber);
                await viewModel.DialogService.DisplayAlert(viewModel.Localizer.PopupLaunchPhoneCallFailTitle, viewModel.Localizer.PopupLaunchPhoneCallFailMessage, viewModel.Localizer.ButtonLabelOk);
                return false;
            }
        }
    }
}
