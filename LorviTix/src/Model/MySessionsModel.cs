using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// The sessions the user is registered or waitlisted for.
    /// </summary>
    public class MySessionsModel : DataUpdatePageModelBase
    {
        public List<MyScheduleItemModel> MySchedules { get; set; } = new List<MyScheduleItemModel>();
    }
}
