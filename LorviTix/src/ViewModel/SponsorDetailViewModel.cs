/*
 * The sponsor page: the shared company detail view model, with the sponsor page title, the company
 * image under a sponsor name, and the sponsor chat category.
 */
using LorviTix.Api;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class SponsorDetailViewModel : CompanyDetailViewModel<SponsorDetailModel, SponsorsModel>
    {
        public SponsorDetailViewModel()
        {
        }

        public override string PageName => Localizer.PageNameSponsorDetails;

        public ImageSource SponsorImage => CompanyImage;

        protected override RegCategory ChatCategory => RegCategory.Sponsor;
    }
}
