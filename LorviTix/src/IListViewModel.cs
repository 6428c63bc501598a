/*
 * Exposes one read-only command for item selection.
 */
using System.Windows.Input;

namespace LorviTix
{
    public interface IListViewModel
    {
        ICommand ItemSelectedCommand { get; }
    }
}
