/*
 * Base for the exhibitor and sponsor list models. Each flag switches one company field on or off,
 * and the subclasses add their own item lists. CompanyDetailModel<T> requires this type, which
 * ties every company detail to a list that carries these flags.
 */
namespace LorviTix.Model
{
    /// <summary>
    /// The fields an exhibitor or sponsor list shows of each company.
    /// </summary>
    public class CompaniesModel : DataUpdatePageModelBase
    {
        public bool IsSponsorshipLevelEnabled { get; set; }

        public bool IsCompanyNameEnabled { get; set; }

        public bool IsAddress1Enabled { get; set; }

        public bool IsAddress2Enabled { get; set; }

        public bool IsCityEnabled { get; set; }

        public bool IsStateEnabled { get; set; }

        public bool IsCountryEnabled { get; set; }

        public bool IsCompanyWebsiteEnabled { get; set; }

        public bool IsDescriptionEnabled { get; set; }

        public bool IsBoothNumberEnabled { get; set; }

        public bool IsContactNameEnabled { get; set; }

        public bool IsEmailEnabled { get; set; }

        public bool IsRepresentativesEnabled { get; set; }
    }
}
