/*
 * The exhibitor page: the shared company detail view model, with the exhibitor page title, the
 * company image under an exhibitor name, and the exhibitor chat category.
 */
using LorviTix.Api;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class ExhibitorDetailViewModel : CompanyDetailViewModel<ExhibitorDetailModel, ExhibitorsModel>
    {
        public ExhibitorDetailViewModel()
        {
        }

        public override string PageName => Localizer.PageNameExhibitorDetails;

        public ImageSource ExhibitorImage => CompanyImage;

        protected override RegCategory ChatCategory => RegCategory.Exhibitor;
    }
}
