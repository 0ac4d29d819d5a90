/*
 * Prices a bike trip as a fixed base fare plus one additional-stop fare plus per-kilometre and
 * per-minute charges, rounded to a whole amount that also stays in TotalCharge until the next
 * call.
 */
using System;

namespace IxmeNex.Services.CalculatePrice
{
    public class BikePriceCalculator : IPriceCalculator
    {
       
        public  decimal TotalCharge;

        public const decimal BikeBaseFare = 500.0M;
        public const decimal BikePerKmFare = 40.0M;
        public const decimal BikePerMinFare = 15M;
        public const decimal BikeAdditionalStopFare = 10M;


        private const int distance = 1734542;
        private const int duration = 340110;

        

        public decimal GetTotalFare(int duration, int distance)
        {

             
            var distanceFare = (decimal)(distance / 1000.0) * BikePerKmFare;
            var timeFare = (decimal)(duration / 60.0) * BikePerMinFare;

            // For distance 5000 and duration 600: 500 + 10 + 200 + 150 = 860.
            TotalCharge = Decimal.Round(BikeBaseFare + BikeAdditionalStopFare + distanceFare + timeFare);
            
            return TotalCharge;

        }

        
    }
}
