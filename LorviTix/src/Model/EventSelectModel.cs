namespace LorviTix.Model
{
    /// <summary>
    /// The event code last searched and the id it found.
    /// </summary>
    public class EventSelectModel : PageModelBase
    {
        public string EventCode { get; set; }

        public int EventId { get; set; }
    }
}
