using LorviTix.Api.Dto;

namespace LorviTix.Model
{
    public class MyScheduleItemModel
    {
        /// <summary>
        /// The schedule's id.
        /// </summary>
        public int Id { get; set; }

        public string SessionName { get; set; }

        /// <summary>
        /// The schedule with the user's status and waitlist position.
        /// </summary>
        public AttendeeSessionScheduleDetailItem MyScheduleItem { get; set; }
    }
}
