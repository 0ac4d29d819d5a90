/*
 * Pairs a delivered Order with pickup and drop-off points, each a Location holding latitude and
 * longitude as text.
 */
using IxteNex.Orders;

namespace IxteNex.Delivery
{
    public class DeliveryHistory
    {
        public Order DeliveredOrder { get; set; }
        public Location Pickup { get; set; }
        public Location DeliveryLocation { get; set; }
    }

    public class Location
    {
        public string Longitude { get; set; }
        public string Latitude { get; set; }
    }
}
