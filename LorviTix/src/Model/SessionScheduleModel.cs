using System;
using System.Collections.Generic;
using LorviTix.Api.Dto;

namespace LorviTix.Model
{
    /// <summary>
    /// One scheduled occurrence of a session, with the lists of its schedule item.
    /// </summary>
    public class SessionScheduleModel
    {
        public int Id { get; set; }

        public string SessionName { get; set; }

        /// <summary>
        /// Event-local start time.
        /// </summary>
        public DateTime StartDateTime { get; set; }

        /// <summary>
        /// Time zone id of the location.
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// This user's rating, 0 when not rated.
        /// </summary>
        public float ItemRating { get; set; }

        public ScheduleItem ScheduleItem { get; set; }

        public List<SponsorLink> Sponsors { get; set; } = new List<SponsorLink>();

        public List<ScheduleDocument> Documents { get; set; } = new List<ScheduleDocument>();

        public List<ScheduleSpeaker> Speakers { get; set; } = new List<ScheduleSpeaker>();
    }
}
