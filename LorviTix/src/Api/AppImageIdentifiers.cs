/*
 * String identifiers for app images; NAVIGATION and TILED_MENU_IMAGE hold values that differ from
 * their constant names.
 */
namespace LorviTix.Api
{
    public class AppImageIdentifiers
    {
        public const string SPLASH = "SPLASH";
        public const string BANNER = "BANNER";
        public const string NAVIGATION = "NAVIGATION_ICON";
        public const string BACKGROUND = "BACKGROUND";
        public const string TILED_MENU_IMAGE = "TILED_NAVIGATION_ICON";
    }
}
