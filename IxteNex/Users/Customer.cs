/*
 * Declares CustomerType in the parent namespace, visible from IxteNex.Users without a using, and a
 * Customer with a type, shipping address and card.
 */
using IxteNex.Payments;

namespace IxteNex
{
    public enum CustomerType
    {
        Personal,
        Business,
        Agent
    }
}

namespace IxteNex.Users
{
    public class Customer : User
    {
        public CustomerType CustomerType { get; set; }
        public Address ShippingAddress { get; set; }
        public CardDetails CardDetails { get; set; }
    }
}
