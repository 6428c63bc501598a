/*
 * Constant strings for three class-name values; EVENT_SETTINGS holds "AppSettings", so search by
 * value, not by name.
 */
namespace LorviTix.Api
{
    public class AppMenuItemClassName
    {
        public const string EVENT_SETTINGS = "AppSettings";
        public const string SPLASH_SCREEN = "SplashScreen";
        public const string LOGIN_SCREEN = "LoginScreen";
    }
}
