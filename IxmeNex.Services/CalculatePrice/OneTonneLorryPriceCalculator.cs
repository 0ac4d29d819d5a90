using IxteNex.RealtimeDataModel;

namespace IxmeNex.Services.CalculatePrice
{
    /// <summary>
    /// Charges the flat origin-to-destination amount of the fare it is given, whatever the
    /// duration and distance.
    /// </summary>
    public partial class OneTonneLorryPriceCalculator : IPriceCalculator
    {
        private readonly OneThonneLorry _fare;

        public OneTonneLorryPriceCalculator(OneThonneLorry fare)
        {
            _fare = fare;
        }

        public decimal GetTotalFare(int duration, int distance)
        {
            _fare.TotalCharge = _fare.OriginDestination;
            return _fare.TotalCharge;
        }
    }
}
