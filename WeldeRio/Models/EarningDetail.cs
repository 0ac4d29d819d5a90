/*
 * Holds an earning, the date it was earned and a sum, all as text.
 */
namespace WeldeRio.Models
{
    public class EarningDetail
    {
        public string Earning { get; set; }
        public string DateEarned { get; set; }
        public string SumOfEarning { get; set; }
    }
}
