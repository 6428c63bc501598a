/*
 * Read-only settings for one notification: text, clickability, history clearing, an optional
 * DelayUntil time, custom string arguments, and per-platform option objects for Windows, Android
 * and iOS.
 */
using Plugin.Toasts.Interfaces;
using System.Collections.Generic;

namespace Plugin.Toasts
{
    public interface INotificationOptions
    {
        string Title { get; }
        string Description { get; }
        bool IsClickable { get; }
        bool ClearFromHistory { get; }
        System.DateTime? DelayUntil { get; }
        IDictionary<string, string> CustomArgs { get; }

        IWindowsOptions WindowsOptions { get; }

        IAndroidOptions AndroidOptions { get; }

        IiOSOptions iOSOptions { get; }

        bool AllowTapInNotificationCenter { get; }
    }
}
