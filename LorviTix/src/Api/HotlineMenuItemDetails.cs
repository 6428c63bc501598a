/*
 * String keys whose values differ from their names: EMERGENCY_TEXT is "SMS", EMERGENCY_CALL is
 * "PhoneNumber", and MARK_SAFE is "ShowSafe".
 */
namespace LorviTix.Api
{
    public class HotlineMenuItemDetails
    {
        public const string EMERGENCY_TEXT = "SMS";
        public const string EMERGENCY_CALL = "PhoneNumber";
        public const string EMERGENCY_EMAIL = "Email";
        public const string MARK_SAFE = "ShowSafe";
        public const string CUSTOM_MESSAGE = "CustomMessage";
    }
}
