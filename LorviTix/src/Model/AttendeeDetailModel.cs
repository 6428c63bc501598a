/*
 * Holds one attendee's profile for the attendee list. The name shown is built from the preferred
 * or actual first name and the last name.
 */
namespace LorviTix.Model
{
    public class AttendeeDetailModel : ProfilePageModelBase<AttendeesModel>, IAttendeeDetailModel
    {
        public string RegistrationType { get; set; }

        public string ActualFirstName { get; set; }

        public string PreferredFirstName { get; set; }

        /// <summary>
        /// The preferred first name when there is one, else the actual first name.
        /// </summary>
        public string FirstName => string.IsNullOrWhiteSpace(PreferredFirstName) ? ActualFirstName : PreferredFirstName;

        public string LastName { get; set; }

        public string Title { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string MobilePhone { get; set; }

        public string LinkedInUrl { get; set; }

        public bool IsShowInAttendeeList { get; set; }

        public bool IsMarkAsSafe { get; set; }

        /// <summary>
        /// Null parts become empty in interpolation, and Trim drops the leftover space: FirstName
        /// "Ana" with a null LastName gives "Ana", not "Ana ".
        /// </summary>
        public override string ProfileName => $"{FirstName} {LastName}".Trim();
    }
}
