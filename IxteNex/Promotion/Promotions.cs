/*
 * Describes a promotion; discount, code, link, creation time and expiry are all strings, so
 * comparing expiry against the current time requires parsing first.
 */
namespace IxteNex.Promotion
{
    public class Promotions
    {
        public string Id { get; set; }
        public string PromoName { get; set; }
        public string Banner { get; set; }
        public string PromoDiscount { get; set; }
        public string PromoCode { get; set; }
        public string PromoLink { get; set; }
        public string CreationDateTime { get; set; }
        public string PromoExpiryDate { get; set; }
    }
}
