/*
 * Notifier contract in which Notify has a Task-returning form and a callback form, both yielding
 * INotificationResult. It also lists and cancels delivered notifications.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public interface IToastNotificator
    {
        Task<INotificationResult> Notify(INotificationOptions options);
        void Notify(Action<INotificationResult> callback, INotificationOptions options);
        Task<IList<INotification>> GetDeliveredNotifications();
        void CancelAllDelivered();
        void SystemEvent(object args);
    }
}
