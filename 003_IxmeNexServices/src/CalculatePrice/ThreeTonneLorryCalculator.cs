namespace IxmeNex.Services.CalculatePrice
{
    public partial class ThreeTonneLorryCalculator : IPriceCalculator
    {
    }
}
