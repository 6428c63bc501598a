using System;
using Xamarin.Forms;

namespace LorviTix
{
    /// <summary>
    /// The app's own settings: brand, server addresses and login behaviour. The server addresses
    /// default to the production servers; the LORVITIX_SERVER setting (a base address such as
    /// "http://127.0.0.1:5080/") points the API at its "general/" path and the hubs at its
    /// "chatHub" and "socialHub" paths.
    /// </summary>
    public class AppConfig
    {
        public AppConfig()
        {
            var server = Environment.GetEnvironmentVariable("LORVITIX_SERVER");
            if (string.IsNullOrWhiteSpace(server))
                server = "https://api.events.example/";
            if (!server.EndsWith("/"))
                server += "/";
            DefaultServerUrl = server + "general/";
            ChatConnectionUrl = server + "chatHub";
            SocialFeedConnectionUrl = server + "socialHub";
        }

        public string AppName => "LorviTix";

        /// <summary>
        /// Ends with "/", since API paths are appended to it.
        /// </summary>
        public string DefaultServerUrl { get; }

        public string ChatConnectionUrl { get; set; }

        public string SocialFeedConnectionUrl { get; set; }

        public bool EnableAppSettingsPage => true;

        public bool PersistLoginCredentials => true;

        public int MinimumEventUpdateMinutes => 15;

        public Color ForegroundColor => Color.FromHex("#FFFFFF");

        public Color PageBackgroundColor => Color.FromHex("#1B3A5C");

        public Color BoxBackgroundColor => Color.FromHex("#2E5C8A");

        public ImageSource AppLogo => ImageSource.FromResource("LorviTix.Assets.Images.pelvovan_logo.png");

        public ImageSource LowerLogo => null;
    }
}
