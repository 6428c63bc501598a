/*
 * Setting keys as string constants, so callers share one spelling of each key. Because these are
 * const, their values are copied into every compiled caller, so changing a value means rebuilding
 * the code that uses it.
 */
namespace LorviTix.Api
{
    public class AppSettingMenuItemDetails
    {
        public const string NAVIGATION_BAR_COLOR = "NavigationBarColor";
        public const string NAVIGATION_TEXT_COLOR = "NavigationTextColor";
        public const string CONTENT_BACKGROUND_COLOR = "BackgroundColor";
        /// <summary>
        /// The value is "IconColor", not a text-colour string; a search for the value will not find
        /// this constant's name.
        /// </summary>
        public const string CONTENT_TEXT_COLOR = "IconColor";
        public const string BACKGROUND_COLOR = "PageBackgroundColor";
        public const string BACKGROUND_IMAGE = "UseBackgroundImage";
        public const string BANNER_IMAGE = "BannerImage";
        public const string NAVIGATION_ICON = "NavigationIcon";
        public const string SLIDEOUT_NAVIGATION = "SlideoutNavigation";
        public const string TILED_NAVIGATION = "TiledNavigation";
        public const string HEADER_FONT_SIZE = "HeaderFontSize";
        public const string BODY_FONT_SIZE = "BodyFontSize";
        public const string FONT_FAMILY_IOS = "FontFamilyIOS";
        public const string FONT_FAMILY_ANDROID = "FontFamilyAndroid";
        public const string USE_PAGE_BACKGROUND = "UsePageBackground";
        public const string LANGUAGE_CATEGORY = "Languages";
        /// <summary>
        /// Equals LANGUAGE_CATEGORY followed by a colon; keep the two in step if either changes.
        /// </summary>
        public const string LANGUAGE_CODE_PREFIX = "Languages:";
        public const string ACCESSED_BY = "AccessedBy";
        public const string FILL_IMAGE = "FillImage";
        public const string FIT_IMAGE = "FitImage";
        /// <summary>
        /// Holds the same value as TILED_NAVIGATION, so the two constants compare equal and either
        /// one matches the same key.
        /// </summary>
        public const string USE_TILED_MENU_IMAGE = "TiledNavigation";
    }
}
