/*
 * Holds the event's header and body font sizes, defaulting to 16 and 14.
 */
namespace LorviTix.Model
{
    public class EventFontModel
    {
        public int HeaderFontSize { get; set; } = 16;

        public int BodyFontSize { get; set; } = 14;
    }
}
