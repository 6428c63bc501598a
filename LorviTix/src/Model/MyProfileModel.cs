using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace LorviTix.Model
{
    /// <summary>
    /// The logged-in attendee's own profile, which is also the My Profile page.
    /// </summary>
    public class MyProfileModel : DataUpdatePageModelBase, IProfilePageModelBase, IAttendeeDetailModel
    {
        public string ConfirmationNumber { get; set; }

        public string RegistrationType { get; set; }

        public Api.RegCategory RegCategory { get; set; }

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

        public System.DateTime UtcLoginDate { get; set; }

        public bool IsUserProfileConfirmed { get; set; }

        /// <summary>
        /// A speaker is recognised by the confirmation number in the event's speaker list.
        /// </summary>
        public bool IsSpeaker => !string.IsNullOrWhiteSpace(ConfirmationNumber) && Event?.Speakers.Items.Any(p => p.ConfirmationNumber == ConfirmationNumber) == true;

        public bool IsExhibitor => RegCategory == Api.RegCategory.Exhibitor;

        public bool IsExhibitorOrSponsor => RegCategory == Api.RegCategory.Exhibitor || RegCategory == Api.RegCategory.Sponsor;

        public bool IsPreferredFirstNameEnabled { get; set; }

        public bool IsTitleEnabled { get; set; }

        public bool IsCompanyNameEnabled { get; set; }

        public bool IsEmailEnabled { get; set; }

        public bool IsMobilePhoneEnabled { get; set; }

        public bool IsLinkedInUrlEnabled { get; set; }

        public bool IsShowInAttendeeListEnabled { get; set; }

        public string ProfileName => $"{FirstName} {LastName}".Trim();

        public string ProfileImageData { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [IgnoreDataMember]
        public ImageSource ProfileImage { get; set; }

        /// <summary>
        /// The initials shown while there is no profile image.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ProfileId => ProfileImage == null ? ViewModel.EventViewModel.CreateProfileId(ProfileName) : string.Empty;
    }
}
