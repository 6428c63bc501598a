/*
 * Adds the sponsor items, starting empty, to the shared company field flags.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class SponsorsModel : CompaniesModel
    {
        public List<SponsorDetailModel> Items { get; set; } = new List<SponsorDetailModel>();
    }
}
