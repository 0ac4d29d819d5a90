/*
 * Holds card, bank transfer and cash-on-delivery options, each as a plain string.
 */
namespace IxteNex.Payments
{
    public class PaymentOptions
    {
        public string CardPayment { get; set; }
        public string BankTransfer { get; set; }
        public string CashOnDelivery { get; set; }
    }
}
