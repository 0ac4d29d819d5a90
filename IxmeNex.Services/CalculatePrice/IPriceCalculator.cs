/*
 * Prices a trip from its duration and distance; implementations may ignore both.
 */
namespace IxmeNex.Services.CalculatePrice
{
    public interface IPriceCalculator
    {
        
        decimal GetTotalFare(int duration, int distance);
    }
}
