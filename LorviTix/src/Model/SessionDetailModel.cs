using System;
using System.Linq;
using LorviTix.Api;
using LorviTix.Api.Dto;

namespace LorviTix.Model
{
    /// <summary>
    /// A session at one of its scheduled times, built from the session and its schedule.
    /// </summary>
    public class SessionDetailModel : DetailPageModelBase<SessionsModel>, IScheduleDetailModel
    {
        public SessionItem Session { get; set; }

        public SessionScheduleModel Schedule { get; set; }

        /// <summary>
        /// The user's sessions, for the registration state.
        /// </summary>
        public MySessionsModel MySessions { get; set; }

        public ScheduleType ScheduleType => ScheduleType.Session;

        public LocalizedString Title => new LocalizedString { DefaultValue = Session?.Name };

        public LocalizedString Details => new LocalizedString { DefaultValue = Session?.Description };

        public LocalizedString LocalizedLocationName => Localizer.CreateLocalizedString(Schedule?.ScheduleItem?.Location, Schedule?.ScheduleItem?.LocalizedLocation);

        /// <summary>
        /// The sessions' location of that name, if any.
        /// </summary>
        public LocationModel Location => Parent?.Locations.FirstOrDefault(p => p.Name?.DefaultValue == Schedule?.ScheduleItem?.Location);

        public DateTime DateTime => Schedule?.StartDateTime ?? DateTime.MinValue;

        public int Duration => Session?.Duration ?? 0;
    }
}
