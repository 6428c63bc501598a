/*
 * Four registrant categories numbered 0 to 3; Count equals 4, the number of categories before it.
 */
namespace LorviTix.Api
{
    public enum RegCategory
    {
        Attendee = 0,
        Exhibitor = 1,
        Speaker = 2,
        Sponsor = 3,
        Count = 4
    }
}
