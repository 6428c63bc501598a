/*
 * Carries the settings for an Android notification channel: its name, its description, whether it
 * vibrates and whether it shows a badge.
 */
using Plugin.Toasts.Interfaces;

namespace Plugin.Toasts.Options
{
    public class AndroidChannelOptions : IAndroidChannelOptions
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool EnableVibration { get; set; }

        public bool ShowBadge { get; set; }
    }
}
