using System;
using System.Collections.Generic;

namespace Plugin.Toasts
{
    /// <summary>
    /// What a pop-up shows. Only the title, description and clickable flag are set by the app; the
    /// rest keep the notifier's defaults.
    /// </summary>
    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsClickable { get; set; }

        public bool ClearFromHistory { get; }

        public DateTime? DelayUntil { get; }

        public IDictionary<string, string> CustomArgs { get; }

        public IWindowsOptions WindowsOptions { get; }

        public IAndroidOptions AndroidOptions { get; }

        public IiOSOptions iOSOptions { get; }

        public bool AllowTapInNotificationCenter { get; }
    }
}
