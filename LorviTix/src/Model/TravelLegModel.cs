/*
 * Holds one flight of a trip: the airline, the flight number, both airports and the departure and
 * arrival times.
 */
using System;

namespace LorviTix.Model
{
    public class TravelLegModel
    {
        public string Airline { get; set; }

        public string FlightNumber { get; set; }

        public string DepartureAirport { get; set; }

        public string ArrivalAirport { get; set; }

        public DateTime DepartureTime { get; set; }

        public DateTime ArrivalTime { get; set; }
    }
}
