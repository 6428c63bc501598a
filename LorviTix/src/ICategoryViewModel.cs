/*
 * Contract with one action, ExecuteSelected, taking no input and returning nothing.
 */
namespace LorviTix
{
    public interface ICategoryViewModel
    {
        void ExecuteSelected();
    }
}
