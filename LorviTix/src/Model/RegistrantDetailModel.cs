/*
 * Holds one registrant's name, mobile number, confirmation number and check-in state.
 */
namespace LorviTix.Model
{
    public class RegistrantDetailModel : PageModelBase
    {
        /// <summary>
        /// Newtonsoft's JsonIgnore leaves the event out when a registrant is serialized, and leaves
        /// Event unset when one is read back.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EventModel Event { get; set; }

        public string Name { get; set; }

        public string MobileNumber { get; set; }

        public string ConfirmationNumber { get; set; }

        public bool IsCheckedIn { get; set; }
    }
}
