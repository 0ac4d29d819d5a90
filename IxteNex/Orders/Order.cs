/*
 * Describes a delivery order: one sender, any number of receivers, an assigned rider and the
 * ordering customer, plus status, charges, timestamps and feedback.
 */
using IxteNex.Delivery;
using IxteNex.Payments;
using IxteNex.Users;
using System;
using System.Collections.Generic;

namespace IxteNex.Orders
{
    public class Order
    {
        /// <summary>
        /// A compile-time constant, so its false value is copied into callers when they compile;
        /// changing it means rebuilding them.
        /// </summary>
        public const bool IsInsured = false;

        /// <summary>
        /// Pre-creates the nested sender, customer and rider objects and an empty receiver list, so
        /// they start non-null.
        /// </summary>
        public Order()
        {
            CustomerInfo = new Customer();
            SenderInfo = new DeliveryInfo();
            ReceiverInfo = new List<DeliveryInfo>();
            RiderInfo = new Rider();
        }

        public Guid Id { get; set; }
        public string CustomerId { get; set; }

        public long OrderNumber { get; set; }
        public DeliveryInfo SenderInfo { get; set; }
        public List<DeliveryInfo> ReceiverInfo { get; set; }
        public Rider RiderInfo { get; set; }
        public string SendingMode { get; set; }
        public DateTimeOffset CreationDateTime { get; set; }
        public DateTimeOffset CompletionDateTime { get; set; }
        public string BarcodeId { get; set; }
        /// <summary>
        /// Nullable, so null can mark a charge not yet set, as distinct from zero.
        /// </summary>
        public decimal? ServiceCharge { get; set; }
        public string Rating { get; set; }
        public string Review { get; set; }
        public string ReferralCode { get; set; }
        public Customer CustomerInfo { get; set; }
        public DeliveryStatus Status { get; set; }
        public string Instructions { get; set; }
        public string DeliveryType { get; set; }
    }
}
