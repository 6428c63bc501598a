/*
 * Schedule detail keys as string constants; ACTIVITIES_PROGRAMS holds the singular
 * "ActivitiesProgram", and AGENDA's value "Agenda" equals Ratings.AGENDA.
 */
namespace LorviTix.Api
{
    public class MyScheduleMenuItemDetails
    {
        public const string AGENDA = "Agenda";
        public const string HOTEL_CHECK_IN = "HotelCheckIn";
        public const string HOTEL_CHECK_OUT = "HotelCheckOut";
        public const string ARRIVAL_DATE_AIR = "ArrivalDateAir";
        public const string RETURN_DATE_AIR = "ReturnDateAir";
        public const string ACTIVITIES_PROGRAMS = "ActivitiesProgram";
        public const string SESSIONS_TRACKS = "SessionsTracks";
    }
}
