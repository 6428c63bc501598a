/*
 * Speaker detail keys as string constants; ENABLE_RATING holds "UseRatingLike", and FIRST_NAME,
 * LAST_NAME, TITLE, COMPANY_NAME and EMAIL repeat the values used in AttendeeMenuItemDetails.
 */
namespace LorviTix.Api
{
    public class SpeakerMenuItemDetails
    {
        public const string FIRST_NAME = "FirstName";
        public const string LAST_NAME = "LastName";
        public const string TITLE = "Title";
        public const string COMPANY_NAME = "CompanyName";
        public const string PHONE_NUMBER = "PhoneNumber";
        public const string EMAIL = "Email";
        public const string BIO = "Bio";
        public const string COMPANY_WEBSITE = "CompanyWebsite";
        public const string ENABLE_RATING = "UseRatingLike";
    }
}
