/*
 * Sponsor detail keys as string constants. The thirteen names and values are identical to those in
 * ExhibitorMenuItemDetails, but the classes are separate, so a value edited here is not picked up
 * there and the two can drift apart.
 */
namespace LorviTix.Api
{
    public class SponsorMenuItemDetails
    {
        public const string SPONSORSHIP_LEVEL = "SponsorshipLevel";
        public const string COMPANY_NAME = "CompanyName";
        public const string ADDRESS_1 = "Address1";
        public const string ADDRESS_2 = "Address2";
        public const string CITY = "City";
        public const string STATE_PROVINCE = "StateProvince";
        public const string COUNTRY = "Country";
        public const string WEBSITE = "Website";
        public const string DESCRIPTION = "Description";
        public const string BOOTH_NUMBER = "BoothNumber";
        public const string CONTACT = "Contact";
        public const string EMAIL = "Email";
        public const string REPRESENTATIVES = "Representatives";
    }
}
