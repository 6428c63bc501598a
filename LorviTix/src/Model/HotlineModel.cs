namespace LorviTix.Model
{
    /// <summary>
    /// The event hotline: the numbers and address to reach the organizer in an emergency. Blank
    /// means that way is not offered.
    /// </summary>
    public class HotlineModel : DataUpdatePageModelBase
    {
        public string TextMessageNumber { get; set; }

        public string PhoneNumber { get; set; }

        public string Email { get; set; }

        public bool IsMarkAsSafeEnabled { get; set; }

        public LocalizedString CustomMessage { get; set; }
    }
}
