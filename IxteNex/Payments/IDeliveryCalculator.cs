/*
 * Abstracts computing a delivery charge as a parameterless decimal; implementations supply their
 * own inputs.
 */
namespace IxteNex.Payments
{
    public interface IDeliveryCalculator
    {
        decimal CalculateDeliveryCharge();
    }
}
