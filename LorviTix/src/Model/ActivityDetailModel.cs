/*
 * Holds one activity on the schedule as a detail entry whose list model is MyScheduleModel, with
 * localized title, details and location.
 */
using System;
using LorviTix.Api;

namespace LorviTix.Model
{
    public class ActivityDetailModel : DetailPageModelBase<MyScheduleModel>, IScheduleDetailModel
    {
        public bool HasFees { get; set; }

        /// <summary>
        /// A computed getter with no setter, so every instance reports Activity whatever data it
        /// was built from.
        /// </summary>
        public ScheduleType ScheduleType => ScheduleType.Activity;

        public LocalizedString Title { get; set; }

        public LocalizedString Details { get; set; }

        public LocalizedString Location { get; set; }

        /// <summary>
        /// Event-local start time.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }
    }
}
