/*
 * Carries an optional decimal amount with its date kept as text.
 */
namespace WeldeRio.Models
{
    public class EarningDeets
    {
        public decimal? Amount { get; set; }
        public string Date { get; set; }
    }
}
