namespace LorviTix.Model
{
    /// <summary>
    /// The server chosen on the app settings page.
    /// </summary>
    public class AppSettingsModel : PageModelBase
    {
        public string ServerUrl { get; set; }
    }
}
