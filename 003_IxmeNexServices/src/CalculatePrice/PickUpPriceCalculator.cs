namespace IxmeNex.Services.CalculatePrice
{
    public partial class PickUpPriceCalculator : IPriceCalculator
    {
    }
}
