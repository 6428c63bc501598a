/*
 * Binds the shared company fields to the sponsor list model and adds nothing.
 */
namespace LorviTix.Model
{
    public class SponsorDetailModel : CompanyDetailModel<SponsorsModel>
    {
    }
}
