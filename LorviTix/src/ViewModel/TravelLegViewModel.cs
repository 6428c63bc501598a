/*
 * Formats one travel leg for display. The airline and flight number are joined with a space, so
 * "XY" and "123" give "XY 123". The airports are joined as "A to B", and the departure and arrival
 * times pass through unchanged.
 */
namespace LorviTix.ViewModel
{
    using System;
    using LorviTix.Model;

    public class TravelLegViewModel : ViewModelBase
    {
        #region Constructors

        public TravelLegViewModel(TravelLegModel model)
            : base()
        {
            _model = model;
        }

        #endregion

        #region Object Properties
        public string FlightNumber => _model.Airline + " " + _model.FlightNumber;

        public string FlightPath => _model.DepartureAirport + " to " + _model.ArrivalAirport;

        public DateTime DepartureTime => _model.DepartureTime;

        public DateTime ArrivalTime => _model.ArrivalTime;
        #endregion

        #region Private Members

        private TravelLegModel _model;

        #endregion
    }
}
