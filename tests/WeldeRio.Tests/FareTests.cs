/*
 * Checks each fare calculator's total for a trip given as seconds, then metres. Bike and car add a
 * base fare, a stop fare, a per-km part and a per-minute part. Bus, pickup and both lorry
 * calculators return their OriginDestination fare whatever the trip.
 */
using IxmeNex.Services.CalculatePrice;
using IxteNex.RealtimeDataModel;
using Xunit;

namespace WeldeRio.Tests
{
    public class FareTests
    {
        [Fact]
        public void EachCalculatorPricesFromItsFares()
        {
            // 5000 m in 600 s: base 500 + stop 10 + 5 km x 40 + 10 min x 15.
            Assert.Equal(860M, new BikePriceCalculator().GetTotalFare(600, 5000));
            var car = new CarPrice { CarBaseFare = 1000M, CarPerKmFare = 100M, CarPerMinFare = 20M, CarAdditionalStopFare = 50M };
            // 2500 m is 2.5 km at 100, which gives 250, and 135 s is 2.25 min at 20, which gives
            // 45; distance and time count in fractions, not whole units.
            Assert.Equal(1000M + 50M + 250M + 45M, new CarPriceCalculator(car).GetTotalFare(135, 2500));
            // GetTotalFare also leaves the total on the CarPrice it was given.
            Assert.Equal(1345M, car.TotalCharge);
            Assert.Equal(3000M, new BusPriceCalculator(new BusPrice { OriginDestination = 3000M }).GetTotalFare(600, 5000));
            Assert.Equal(4000M, new PickUpPriceCalculator(new SiennaOrPickup { OriginDestination = 4000M }).GetTotalFare(600, 5000));
            // A one-second, one-metre trip still costs the full OriginDestination fare.
            Assert.Equal(7000M, new OneTonneLorryPriceCalculator(new OneThonneLorry { OriginDestination = 7000M }).GetTotalFare(1, 1));
            Assert.Equal(9000M, new ThreeTonneLorryCalculator(new ThreeTonneLorry { OriginDestination = 9000M }).GetTotalFare(1, 1));
        }
    }
}
