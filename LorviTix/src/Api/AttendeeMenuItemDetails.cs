/*
 * Attendee detail keys as string constants; "FirstName", "Title", "Email" and other values repeat
 * those in SpeakerMenuItemDetails, and LINKED_IN holds "ConnectToLinkedIn".
 */
namespace LorviTix.Api
{
    public class AttendeeMenuItemDetails
    {
        public const string PREFERRED_FIRST_NAME = "PreferredFirstName";
        public const string FIRST_NAME = "FirstName";
        public const string LAST_NAME = "LastName";
        public const string TITLE = "Title";
        public const string COMPANY_NAME = "CompanyName";
        public const string EMAIL = "Email";
        public const string MOBILE_PHONE = "MobilePhone";
        public const string LINKED_IN = "ConnectToLinkedIn";
    }
}
