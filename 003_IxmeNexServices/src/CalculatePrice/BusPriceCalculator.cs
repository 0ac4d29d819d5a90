namespace IxmeNex.Services.CalculatePrice
{
    public partial class BusPriceCalculator : IPriceCalculator
    {
    }
}
