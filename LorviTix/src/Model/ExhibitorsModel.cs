/*
 * Adds the exhibitor items, starting empty, to the shared company field flags.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class ExhibitorsModel : CompaniesModel
    {
        public List<ExhibitorDetailModel> Items { get; set; } = new List<ExhibitorDetailModel>();
    }
}
