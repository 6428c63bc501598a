/*
 * Three string constants naming the Small, Medium and Large font-size values.
 */
namespace LorviTix.Api
{
    public class AppFontSize
    {
        public const string SMALL = "Small";
        public const string MEDIUM = "Medium";
        public const string LARGE = "Large";
    }
}
