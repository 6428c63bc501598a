/*
 * Binds the shared company fields to the exhibitor list model and adds nothing.
 */
namespace LorviTix.Model
{
    public class ExhibitorDetailModel : CompanyDetailModel<ExhibitorsModel>
    {
    }
}
