/*
 * Registration contract exposing an update command and a status icon, both read-only.
 */
using System.Windows.Input;

namespace LorviTix
{
    public interface IRegistrationViewModel
    {
        ICommand UpdateRegistrationCommand { get; }
        FontIconViewModel RegistrationStatusIcon { get; }
    }
}
