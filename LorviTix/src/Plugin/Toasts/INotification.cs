/*
 * Read-only notification details with a settable string Id and a delivery time.
 */
using System;

namespace Plugin.Toasts
{
    public interface INotification
    {
        string Id { get; set; }
        string Title { get; }
        string Description { get; }
        DateTime Delivered { get; }
    }
}
