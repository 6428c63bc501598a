using System.Collections.Generic;

namespace LorviTix.Model
{
    public class AgendaModel : DataUpdatePageModelBase
    {
        /// <summary>
        /// Shows the page at PageUrl instead of the items.
        /// </summary>
        public bool IsHtmlAgenda { get; set; }

        public string PageUrl { get; set; }

        public bool IsItemRatingEnabled { get; set; }

        public List<AgendaDetailModel> Items { get; set; } = new List<AgendaDetailModel>();

        public List<LocationModel> Locations { get; set; } = new List<LocationModel>();
    }
}
