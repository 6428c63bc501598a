/*
 * Adds only a page URL to the DataUpdatePageModelBase state.
 */
namespace LorviTix.Model
{
    public class SurveyModel : DataUpdatePageModelBase
    {
        public string PageUrl { get; set; }
    }
}
