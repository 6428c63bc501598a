using System;
using System.Collections.Generic;
using System.Linq;
using LorviTix.Api;
using LorviTix.Api.Dto;

namespace LorviTix.Model
{
    public class AgendaDetailModel : DetailPageModelBase<AgendaModel>, IScheduleDetailModel
    {
        public int Id { get; set; }

        public ScheduleType ScheduleType => ScheduleType.Agenda;

        public LocalizedString Title { get; set; }

        public LocalizedString Description { get; set; }

        public LocalizedString Details => Description;

        public LocalizedString LocalizedLocationName { get; set; }

        /// <summary>
        /// The agenda's location of that name, if any.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public LocationModel Location => Parent?.Locations.FirstOrDefault(p => p.Name?.DefaultValue == LocalizedLocationName?.DefaultValue);

        /// <summary>
        /// Event-local start time.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Time zone id of the location.
        /// </summary>
        public string TimeZone { get; set; }

        public List<ScheduleSpeaker> Speakers { get; set; } = new List<ScheduleSpeaker>();

        /// <summary>
        /// This user's rating, 0 when not rated.
        /// </summary>
        public float ItemRating { get; set; }
    }
}
