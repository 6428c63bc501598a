/*
 * HTML content state: four settable flags for loading and error conditions, plus a read-only
 * PageUrl.
 */
namespace LorviTix
{
    public interface IHtmlContentViewModel
    {
        bool IsUsingHtmlContent { get; set; }
        bool IsHtmlContentLoading { get; set; }
        bool IsHttpError { get; set; }
        bool IsInvalidUrl { get; set; }
        string PageUrl { get; }
    }
}
