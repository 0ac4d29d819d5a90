namespace IxmeNex.Services.CalculatePrice
{
    public partial class OneTonneLorryPriceCalculator : IPriceCalculator
    {
    }
}
