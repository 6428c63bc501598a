using Plugin.Toasts.Options;

namespace Plugin.Toasts
{
    /// <summary>
    /// Android Options
    /// </summary>
    public interface IAndroidOptions
    {
        /// <summary>
        /// Gets or sets a small icon resource from the assembly.
        /// </summary>
        System.Nullable<int> SmallDrawableIcon { get; set; }
        /// <summary>
        /// Gets or sets the text for the view button.
        /// </summary>
        string ViewText { get; set; }
        /// <summary>
        /// Gets or sets the text for the dismiss button.
        /// </summary>
        string DismissText { get; set; }

        /// <summary>
        /// Gets or sets a hex color code for the notification.
        /// </summary>
        string HexColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it should always start the app receiver when the user taps on the notification. 
        /// </summary>
        bool ForceOpenAppOnNotificationTap { get; set; }

        /// <summary>
        /// Channel options
        /// </summary>
        AndroidChannelOptions ChannelOptions { get; set; }
    }
}
