/*
 * Single key constant; FaqMenuItemDetails.CUSTOM_URL holds the same "CustomURL" value.
 */
namespace LorviTix.Api
{
    public class CustomPageMenuItemDetails
    {
        public const string CUSTOM_URL = "CustomURL";
    }
}
