/*
 * Two leg kinds: Arrival with value 0, Departure with value 1.
 */
namespace LorviTix.Api.Dto
{
    public enum LegType
    {
        Arrival = 0,
        Departure = 1
    }
}
