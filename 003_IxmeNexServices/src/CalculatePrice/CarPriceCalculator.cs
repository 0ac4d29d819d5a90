namespace IxmeNex.Services.CalculatePrice
{
    public partial class CarPriceCalculator : IPriceCalculator
    {
    }
}
