/*
 * Pairs a NotificationAction flag value with an int notification id.
 */
using System;

namespace Plugin.Toasts
{
    public interface INotificationResult
    {
        NotificationAction Action { get; set; }
        int Id { get; set; }
    }
}
