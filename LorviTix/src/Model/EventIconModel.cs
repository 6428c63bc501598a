/*
 * Holds the event's font icons, here only NavBack, which starts as a new FontIconModel rather than
 * null.
 */
namespace LorviTix.Model
{
    public class EventIconModel
    {
        public FontIconModel NavBack { get; set; } = new FontIconModel();
    }
}
