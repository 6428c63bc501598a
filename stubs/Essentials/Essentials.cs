// Replacement for the Xamarin.Essentials device calls that the app makes (its served netstandard
// build throws for each of them): the launcher and dialer print what they open, and permissions are
// granted unless the driver refuses them.
using System;
using System.Threading.Tasks;
using Headless;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Driver.Show($"[launcher] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Driver.Show($"[dialer] {number}");
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal PermissionStatus Status
            {
                get
                {
                    lock (Driver.DeniedPermissions)
                        return Driver.DeniedPermissions.Contains(GetType().Name) ? PermissionStatus.Denied : PermissionStatus.Granted;
                }
            }
        }

        public class Camera : BasePermission { }

        public class StorageWrite : BasePermission { }

        public class CalendarRead : BasePermission { }

        public class CalendarWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(new TPermission().Status);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var status = new TPermission().Status;
            Driver.Show($"[permission] {typeof(TPermission).Name} -> {status}");
            return Task.FromResult(status);
        }
    }
}
