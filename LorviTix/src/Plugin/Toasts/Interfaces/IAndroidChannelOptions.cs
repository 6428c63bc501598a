namespace Plugin.Toasts.Interfaces
{
    /// <summary>
    /// Channel Options Interface
    /// </summary>
    public interface IAndroidChannelOptions
    {
        /// <summary>
        /// Channel name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Channel description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Enable vibration
        /// </summary>
        bool EnableVibration { get; set; }

        /// <summary>
        /// Show badge in notification
        /// </summary>
        bool ShowBadge { get; set; }
    }
}
