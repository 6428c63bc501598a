/*
 * Supplies exhibitor and sponsor rows and pages with trimmed company fields. Each field has a
 * visibility flag that needs both the event's switch on Model.Parent and a non-blank value.
 * Search, sorting and grouping go by the company name. The contact actions of
 * ContactDetailViewModel are fed the company's e-mail, a chat user built from the company, and its
 * website.
 */
using System.Windows.Input;
using LorviTix.Model;
using LorviTix.Model.Enum;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Base for the exhibitor and sponsor pages: the company's address, booth, contact and
    /// representatives, each shown when the event enables it and the company has it.
    /// </summary>
    public abstract class CompanyDetailViewModel<T, TList> : ContactDetailViewModel<T> where T : CompanyDetailModel<TList> where TList : CompaniesModel
    {
        private ICommand _sendToWebsiteCommand;

        protected override EventModel Event => Model.Event;

        /// <summary>
        /// Trimmed here so sorting, grouping and search ignore stray spaces; null stays null.
        /// </summary>
        public string CompanyName => Model.CompanyName?.Trim();

        public string SortedName => CompanyName;

        /// <summary>
        /// A null or blank name groups under "?"; otherwise the group is the name's first
        /// character, upper-cased.
        /// </summary>
        public override string GroupLabel => string.IsNullOrWhiteSpace(CompanyName) ? "?" : CompanyName[0].ToString().ToUpper();

        public override object SortKey => CompanyName;

        public ImageSource CompanyImage => Model.ProfileImage;

        public ImageSource BackgroundImage => Model.Parent.PageBackgroundImage;

        public string SponsorshipLevel => Model.SponsorshipLevel?.Trim();

        public string Address1 => Model.Address1?.Trim();

        public string Address2 => Model.Address2?.Trim();

        public string City => Model.City?.Trim();

        public string State => Model.State?.Trim();

        public string Country => Model.Country?.Trim();

        public string ZipCode => Model.ZipCode?.Trim();

        public string Description => Model.Description?.Trim();

        public string BoothNumber => Model.BoothNumber?.Trim();

        public string ContactName => Model.ContactName?.Trim();

        public string Representatives => Model.Representatives?.Trim();

        protected override string Email => Model.Email?.Trim();

        /// <summary>
        /// Each flag below needs the event's setting and a value that is not blank after trimming.
        /// A field that is switched on but empty stays hidden.
        /// </summary>
        public bool IsSponsorshipLevelEnabled => Model.Parent.IsSponsorshipLevelEnabled && !string.IsNullOrWhiteSpace(SponsorshipLevel);

        public bool IsAddress1Enabled => Model.Parent.IsAddress1Enabled && !string.IsNullOrWhiteSpace(Address1);

        public bool IsAddress2Enabled => Model.Parent.IsAddress2Enabled && !string.IsNullOrWhiteSpace(Address2);

        public bool IsCityEnabled => Model.Parent.IsCityEnabled && !string.IsNullOrWhiteSpace(City);

        public bool IsStateEnabled => Model.Parent.IsStateEnabled && !string.IsNullOrWhiteSpace(State);

        public bool IsCountryEnabled => Model.Parent.IsCountryEnabled && !string.IsNullOrWhiteSpace(Country);

        /// <summary>
        /// The postal code goes with the city.
        /// </summary>
        public bool IsZipCodeEnabled => Model.Parent.IsCityEnabled && !string.IsNullOrWhiteSpace(ZipCode);

        public bool IsDescriptionEnabled => Model.Parent.IsDescriptionEnabled && !string.IsNullOrWhiteSpace(Description);

        public bool IsBoothNumberEnabled => Model.Parent.IsBoothNumberEnabled && !string.IsNullOrWhiteSpace(BoothNumber);

        public bool IsContactNameEnabled => Model.Parent.IsContactNameEnabled && !string.IsNullOrWhiteSpace(ContactName);

        public bool IsRepresentativesEnabled => Model.Parent.IsRepresentativesEnabled && !string.IsNullOrWhiteSpace(Representatives);

        public bool IsCompanyWebsiteEnabled => Model.Parent.IsCompanyWebsiteEnabled && !string.IsNullOrWhiteSpace(Model.Website);

        public bool IsEmailEnabled => Model.Parent.IsEmailEnabled && !string.IsNullOrWhiteSpace(Email);

        /// <summary>
        /// True when any of these sections would show. The zip code, website and e-mail flags do
        /// not count.
        /// </summary>
        public bool HasDetails => IsSponsorshipLevelEnabled || IsAddress1Enabled || IsAddress2Enabled || IsCityEnabled || IsStateEnabled || IsCountryEnabled ||
            IsDescriptionEnabled || IsBoothNumberEnabled || IsContactNameEnabled || IsRepresentativesEnabled;

        public ICommand SendToWebsiteCommand => _sendToWebsiteCommand ?? (_sendToWebsiteCommand = new Command(async () =>
        {
            // The flag is raised before launching and dropped only when the launch fails. After a
            // success it stays set until ViewIsAppearing in the base class clears it.
            IsNavigatingToWebsite = true;
            if (!await NavigateToUrlAsync(Model.Website))
                IsNavigatingToWebsite = false;
        }));

        /// <summary>
        /// A new chat user is built on each read, with the contact name as first name and the
        /// organization category.
        /// </summary>
        protected override ChatUserModel ChatUser => new ChatUserModel
        {
            ConfirmationNumber = Model.ConfirmationNumber,
            FirstName = ContactName,
            CompanyName = CompanyName,
            RegCategory = (int)RegistrantCategory.Organization
        };

        public override bool IsSearchMatch(string searchString)
        {
            var upper = searchString?.ToUpperInvariant();
            // A blank search matches everything, and a null company name counts as no match. Booth
            // number and sponsorship level are searched only when shown, which also ensures they
            // are not null.
            return string.IsNullOrWhiteSpace(upper) ||
                (CompanyName?.ToUpperInvariant().Contains(upper) ?? false) ||
                (IsBoothNumberEnabled && BoothNumber.ToUpperInvariant().Contains(upper)) ||
                (IsSponsorshipLevelEnabled && SponsorshipLevel.ToUpperInvariant().Contains(upper));
        }
    }
}
