using System;
using System.Collections.Generic;
using LorviTix.Api;

namespace LorviTix.Model
{
    /// <summary>
    /// The flights of one direction of the trip.
    /// </summary>
    public class TravelDetailModel : DetailPageModelBase<MyScheduleModel>, IScheduleDetailModel
    {
        public bool IsArrival { get; set; }

        public bool IsDeparture { get; set; }

        public ScheduleType ScheduleType => ScheduleType.Travel;

        public LocalizedString Title { get; set; }

        public LocalizedString Details { get; set; }

        /// <summary>
        /// Departure time of the first flight.
        /// </summary>
        public DateTime DateTime { get; set; }

        public int Duration { get; set; }

        public List<TravelLegModel> Legs { get; set; } = new List<TravelLegModel>();
    }
}
