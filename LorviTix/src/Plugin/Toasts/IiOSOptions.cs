/*
 * iOS options: a flag for setting the badge, and its count.
 */
namespace Plugin.Toasts
{
    public interface IiOSOptions
    {
        bool SetBadgeCount { get; }
        int BadgeCount { get; }
    }
}
