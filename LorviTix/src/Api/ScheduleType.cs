/*
 * Five schedule entry kinds, 0 to 4; IScheduleDetailModel exposes one as ScheduleType.
 */
namespace LorviTix.Api
{
    public enum ScheduleType
    {
        Travel = 0,
        Housing = 1,
        Agenda = 2,
        Activity = 3,
        Session = 4
    }
}
