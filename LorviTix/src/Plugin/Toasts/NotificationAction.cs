/*
 * Flags enum of powers of two, so several actions can combine bitwise.
 */
using System;

namespace Plugin.Toasts
{
    [Flags]
    public enum NotificationAction
    {
        Timeout = 1,
        Clicked = 2,
        Dismissed = 4,
        ApplicationHidden = 8,
        Failed = 16,
        NotApplicable = 32
    }
}
