using System;
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class SessionsModel : DataUpdatePageModelBase
    {
        /// <summary>
        /// Shows the page at PageUrl instead of the sessions.
        /// </summary>
        public bool IsHtmlSessions { get; set; }

        public string PageUrl { get; set; }

        /// <summary>
        /// Whether attendees may register for sessions and leave them.
        /// </summary>
        public bool IsAllowEditSessions { get; set; }

        public bool IsItemRatingEnabled { get; set; }

        /// <summary>
        /// UTC times of the last session and schedule loads; null loads everything again.
        /// </summary>
        public DateTime? LastSessionUpdate { get; set; }

        public DateTime? LastScheduleUpdate { get; set; }

        public List<Api.Dto.SessionItem> Sessions { get; set; } = new List<Api.Dto.SessionItem>();

        public List<SessionScheduleModel> Schedules { get; set; } = new List<SessionScheduleModel>();

        public List<LocationModel> Locations { get; set; } = new List<LocationModel>();
    }
}
