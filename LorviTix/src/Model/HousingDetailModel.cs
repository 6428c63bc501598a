using System;
using LorviTix.Api;

namespace LorviTix.Model
{
    /// <summary>
    /// The hotel check-in or check-out of the user's stay.
    /// </summary>
    public class HousingDetailModel : DetailPageModelBase<MyScheduleModel>, IScheduleDetailModel
    {
        public bool IsCheckIn { get; set; }

        public bool IsCheckout { get; set; }

        public ScheduleType ScheduleType => ScheduleType.Housing;

        /// <summary>
        /// The hotel's name.
        /// </summary>
        public LocalizedString Title { get; set; }

        public LocalizedString Details { get; set; }

        /// <summary>
        /// The hotel's address.
        /// </summary>
        public string Location { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime DateTime { get; set; }

        public int Duration { get; set; }
    }
}
