/*
 * Holds a payment card's holder name, number, expiry month, expiry year and verification code,
 * each as text.
 */
namespace IxteNex.Payments
{
    public class CardDetails
    {
        public string NameOnCard { get; set; }
        public string Number { get; set; }
        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
        public string Cvv { get; set; }
    }

    public class BankAccountDetails
    {
    }
}
