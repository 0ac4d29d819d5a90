using IxteNex.RealtimeDataModel;

namespace IxmeNex.Services.CalculatePrice
{
    /// <summary>
    /// Charges the flat origin-to-destination amount of the fare it is given, whatever the
    /// duration and distance.
    /// </summary>
    public partial class ThreeTonneLorryCalculator : IPriceCalculator
    {
        private readonly ThreeTonneLorry _fare;

        public ThreeTonneLorryCalculator(ThreeTonneLorry fare)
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
