/*
 * Attendee details contract. Most members are read-write, but FirstName is get-only beside
 * settable ActualFirstName and PreferredFirstName, so it cannot be assigned through this
 * interface.
 */
namespace LorviTix
{
    public interface IAttendeeDetailModel
    {
        string ConfirmationNumber { get; set; }
        string RegistrationType { get; set; }
        string ActualFirstName { get; set; }
        string PreferredFirstName { get; set; }
        string FirstName { get; }
        string LastName { get; set; }
        string Title { get; set; }
        string CompanyName { get; set; }
        string Email { get; set; }
        string MobilePhone { get; set; }
        string LinkedInUrl { get; set; }
        bool IsShowInAttendeeList { get; set; }
        bool IsMarkAsSafe { get; set; }
    }
}
