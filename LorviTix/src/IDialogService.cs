/*
 * Alert dialogs: the four-argument overload yields a bool answer, and the three-argument one
 * yields nothing.
 */
using System.Threading.Tasks;

namespace LorviTix
{
    public interface IDialogService
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task DisplayAlert(string title, string message, string cancel);
    }
}
