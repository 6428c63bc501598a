/*
 * Windows-specific notification option holding a logo URI as a string.
 */
namespace Plugin.Toasts
{
    public interface IWindowsOptions
    {
        string LogoUri { get; set; }
    }
}
