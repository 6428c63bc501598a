namespace LorviTix.Model
{
    /// <summary>
    /// The event's colours as "#RRGGBB" text, and which background images it uses.
    /// </summary>
    public class EventColorModel
    {
        public string NavigationBack { get; set; } = "#1B3A5C";

        public string NavigationText { get; set; } = "#FFFFFF";

        public string ContentBack { get; set; } = "#FFFFFF";

        public string ContentText { get; set; } = "#1B3A5C";

        public string PageBackground { get; set; } = "#EEF1F5";

        public bool UseBackgroundImage { get; set; }

        public bool UseBannerImage { get; set; }
    }
}
