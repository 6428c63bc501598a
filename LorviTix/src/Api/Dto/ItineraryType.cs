/*
 * Three itinerary kinds with explicit int values 0, 1 and 2.
 */
namespace LorviTix.Api.Dto
{
    public enum ItineraryType
    {
        PreItinerary = 0,
        Itinerary = 1,
        OtherAir = 2
    }
}
