/*
 * Items test themselves against a search string and carry a settable load-more flag.
 */
namespace LorviTix
{
    public interface ISearchableViewModel
    {
        bool IsSearchMatch(string searchString);
        bool IsLoadMoreButton { get; set; }
    }
}
