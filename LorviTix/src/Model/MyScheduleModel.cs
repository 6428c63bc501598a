using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// The user's personal schedule: travel, hotel and activities, with which kinds of entry the
    /// event shows (agenda items and sessions come from their own pages).
    /// </summary>
    public class MyScheduleModel : DataUpdatePageModelBase
    {
        public bool IsAgendaEnabled { get; set; }

        public bool IsHotelCheckInEnabled { get; set; }

        public bool IsHotelCheckOutEnabled { get; set; }

        public bool IsArrivalDateAirEnabled { get; set; }

        public bool IsDepartureDateAirEnabled { get; set; }

        public bool IsActivitiesProgramEnabled { get; set; }

        public bool IsSessionsTracksEnabled { get; set; }

        public List<TravelDetailModel> Travel { get; set; } = new List<TravelDetailModel>();

        public List<HousingDetailModel> Housing { get; set; } = new List<HousingDetailModel>();

        public List<ActivityDetailModel> Activities { get; set; } = new List<ActivityDetailModel>();
    }
}
