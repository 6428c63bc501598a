/*
 * Profile setting keys; PREFERRED_FIRST_NAME repeats the AttendeeMenuItemDetails value
 * "PreferredFirstName".
 */
namespace LorviTix.Api
{
    public class MyProfileMenuItemDetails
    {
        public const string SHOW_ON_ATTENDEE_PAGE = "ShowOnAttendeePage";
        public const string PREFERRED_FIRST_NAME = "PreferredFirstName";
        public const string LINKED_IN_PROFILE = "LinkedInProfile";
    }
}
