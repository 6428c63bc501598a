/*
 * A single key constant whose value is the plain string "URL".
 */
namespace LorviTix.Api
{
    public class SurveyMenuItemDetails
    {
        public const string URL = "URL";
    }
}
