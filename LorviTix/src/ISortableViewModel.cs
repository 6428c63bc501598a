/*
 * Items give a read-only key of any type to sort by.
 */
namespace LorviTix
{
    public interface ISortableViewModel
    {
        object SortKey { get; }
    }
}
