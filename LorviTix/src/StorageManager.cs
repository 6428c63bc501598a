/*
 * Asks for storage write permission before anything is saved. It returns true if access is already
 * granted or is granted on request. On refusal it shows a localized alert, when a dialog service
 * resolves, and returns false.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix
{
    public class StorageManager
    {
        public static async System.Threading.Tasks.Task<bool> RequestPermission()
        {
            //Always check status before checking permission
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
            {
                // The request only happens after the status check fails. A denial leads to the
                // alert and false.
                if (await Xamarin.Essentials.Permissions.RequestAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
                {
                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupStorageNoPermissionTitle, Localizer.Instance.PopupStorageNoPermissionMessage, Localizer.Instance.ButtonLabelOk);
                    }
                    return false;
                }
            }
            return true;
        }
    }
}
