// Replacement for Plugin.Toasts' Android notifier (not served): a notification is printed and kept as
// delivered; it counts as clicked when the driver clicks it, else it times out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Headless;

namespace Plugin.Toasts
{
    /// <summary>
    /// Unlike the library notifier, which waits for the user, the result here is settled at once
    /// from Driver.ClickNextNotification, and that flag is cleared after every call, so one click
    /// covers one notification.
    /// </summary>
    public class ToastNotification : IToastNotificator
    {
        static readonly List<INotification> Delivered = new List<INotification>();
        static int _lastId;

        public Task<INotificationResult> Notify(INotificationOptions options)
        {
            var notification = new Notification { Id = (++_lastId).ToString(), Title = options.Title, Description = options.Description };
            lock (Delivered)
                Delivered.Add(notification);
            var clicked = options.IsClickable && Driver.ClickNextNotification;
            Driver.ClickNextNotification = false;
            var result = new NotificationResult { Id = _lastId, Action = clicked ? NotificationAction.Clicked : NotificationAction.Timeout };
            Driver.Show($"[notification] {options.Title}: {options.Description} -> {result.Action}");
            return Task.FromResult<INotificationResult>(result);
        }

        public async void Notify(Action<INotificationResult> callback, INotificationOptions options) => callback(await Notify(options));

        public Task<IList<INotification>> GetDeliveredNotifications()
        {
            lock (Delivered)
                return Task.FromResult<IList<INotification>>(Delivered.ToList());
        }

        public void CancelAllDelivered()
        {
            lock (Delivered)
                Delivered.Clear();
        }

        public void SystemEvent(object args)
        {
        }

        class Notification : INotification
        {
            public string Id { get; set; }

            public string Title { get; set; }

            public string Description { get; set; }

            public DateTime Delivered { get; } = DateTime.Now;
        }

        class NotificationResult : INotificationResult
        {
            public NotificationAction Action { get; set; }

            public int Id { get; set; }
        }
    }
}
