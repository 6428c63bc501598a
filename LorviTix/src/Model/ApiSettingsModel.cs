namespace LorviTix.Model
{
    /// <summary>
    /// The server address and the event's API account, sent with every call for the event.
    /// </summary>
    public class ApiSettingsModel
    {
        /// <summary>
        /// Ends with "/", since API paths are appended to it.
        /// </summary>
        public string ServerUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
