/*
 * Three rating category strings; AGENDA has the same value as MyScheduleMenuItemDetails.AGENDA.
 */
namespace LorviTix.Api
{
    public class Ratings
    {
        public const string SPEAKER = "Speaker";
        public const string AGENDA = "Agenda";
        public const string SESSIONS = "Sessions";
    }
}
