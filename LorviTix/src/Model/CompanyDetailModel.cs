/*
 * Holds one company's profile for either list. The type parameter ties a detail to its list model,
 * so exhibitors and sponsors share these fields but keep separate list types.
 */
namespace LorviTix.Model
{
    /// <summary>
    /// An exhibiting or sponsoring company; its confirmation number is its contact's.
    /// </summary>
    public class CompanyDetailModel<T> : ProfilePageModelBase<T> where T : CompaniesModel
    {
        public string CompanyName { get; set; }

        public string SponsorshipLevel { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string ZipCode { get; set; }

        public string Website { get; set; }

        public string Description { get; set; }

        public string BoothNumber { get; set; }

        public string ContactName { get; set; }

        public string Email { get; set; }

        public string Representatives { get; set; }

        /// <summary>
        /// The profile shows the company name alone, unlike an attendee's first and last name, so a
        /// null CompanyName gives a null ProfileName.
        /// </summary>
        public override string ProfileName => CompanyName;
    }
}
