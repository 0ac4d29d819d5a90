using System;
using IxteNex.RealtimeDataModel;

namespace IxmeNex.Services.CalculatePrice
{
    /// <summary>
    /// Prices a car delivery from the car fares it is given, as BikePriceCalculator does for bikes.
    /// </summary>
    public partial class CarPriceCalculator : IPriceCalculator
    {
        private readonly CarPrice _carPrice;

        public CarPriceCalculator(CarPrice carPrice)
        {
            _carPrice = carPrice;
        }

        public decimal GetTotalFare(int duration, int distance)
        {
            var distanceFare = (decimal)(distance / 1000.0) * _carPrice.CarPerKmFare;
            var timeFare = (decimal)(duration / 60.0) * _carPrice.CarPerMinFare;
            _carPrice.TotalCharge = Decimal.Round(_carPrice.CarBaseFare + _carPrice.CarAdditionalStopFare + distanceFare + timeFare);
            return _carPrice.TotalCharge;
        }
    }
}
