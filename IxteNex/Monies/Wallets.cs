/*
 * Records one wallet movement for an owner; debit, credit and transfer amounts are strings, with a
 * DateTime timestamp.
 */
using System;

namespace IxteNex.Monies
{
    public class Wallets
    {
        public string OwnerId { get; set; }
        public string Debits { get; set; }
        public string Credits { get; set; }
        public string Transferred { get; set; }
        public DateTime DateTimeOccured { get; set; }
    }
}
