/*
 * One key constant, equal in value to CustomPageMenuItemDetails.CUSTOM_URL.
 */
namespace LorviTix.Api
{
    public class FaqMenuItemDetails
    {
        public const string CUSTOM_URL = "CustomURL";
    }
}
