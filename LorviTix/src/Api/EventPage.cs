/*
 * Numbers each page of the event app, from Logout at 0 to CustomPage05 at 26. The values are
 * written out, so a member keeps its number if members are reordered or inserted.
 */
namespace LorviTix.Api
{
    public enum EventPage
    {
        Logout = 0,
        RefreshEventData = 1,
        CheckIn = 2,
        MyProfile = 3,
        AboutUs = 4,
        Hotline = 5,
        ConferenceFeeds = 6,
        SocialFeed = 7,
        Agenda = 8,
        MySchedule = 9,
        Sessions = 10,
        MySessions = 11,
        Attendee = 12,
        Exhibitor = 13,
        Speaker = 14,
        Sponsor = 15,
        Chat = 16,
        Survey = 17,
        FAQ = 18,
        Photos = 19,
        Maps = 20,
        Scan = 21,
        CustomPage01 = 22,
        CustomPage02 = 23,
        CustomPage03 = 24,
        CustomPage04 = 25,
        CustomPage05 = 26
    }
}
