/*
 * Groups earning entries under an owner id and registered business name; each entry keeps its
 * amount and date as strings, so totals need parsing.
 */
using System.Collections.Generic;

namespace IxteNex.Monies
{
    public class Earnings
    {
        public string Id { get; set; }
        public string OwnerId { get; set; }
        public string BusinessRegisteredName { get; set; }
        public List<EarningDetails> EarningDetailsList { get; set; }
    }

    public class EarningDetails
    {
        public string Earning { get; set; }
        public string DateEarned { get; set; }
    }
}
