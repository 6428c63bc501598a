/*
 * Read-only pair of strings that label a group.
 */
namespace LorviTix
{
    public interface IGroupableViewModel
    {
        string GroupLabel { get; }
        string GroupSubLabel { get; }
    }
}
