/*
 * Profile contract: identity strings are read-only, while image data and the ImageSource are
 * settable.
 */
using Xamarin.Forms;

namespace LorviTix
{
    public interface IProfilePageModelBase
    {
        string ConfirmationNumber { get; }
        string ProfileName { get; }
        string ProfileId { get; }
        string ProfileImageData { get; set; }
        ImageSource ProfileImage { get; set; }
    }
}
