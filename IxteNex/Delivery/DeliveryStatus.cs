/*
 * Lists delivery states; integer values follow declaration order, so Ongoing is 0.
 */
using IxteNex.Payments;

namespace IxteNex.Delivery
{
    public enum DeliveryStatus
    {
        Ongoing,
        Completed,
        Canclled,
        Scheduled
    }
}
