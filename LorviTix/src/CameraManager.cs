/*
 * Asks for camera permission before camera use. It returns true when access is already granted or
 * is granted at the prompt. Otherwise it shows a localized alert and returns false.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix
{
    public class CameraManager
    {
        public static async System.Threading.Tasks.Task<bool> RequestPermission()
        {
            //Always check status before checking permission
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
            {
                // The prompt is only shown when the status check does not report Granted.
                if (await Xamarin.Essentials.Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    // If the resolved service is null, the alert is skipped but false is still
                    // returned.
                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupCameraNoPermissionTitle, Localizer.Instance.PopupCameraNoPermissionMessage, Localizer.Instance.ButtonLabelOk);
                    }
                    return false;
                }
            }
            return true;
        }
    }
}
