/*
 * Pairs a bank's string key with a decimal code, plus a border colour for display.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace WeldeRio.Models
{
    public class BanksAndNubanNumberNumber
    {
        public KeyValuePair<string, decimal> BankAndCodePair { get; set; }
        public Color BorderColor { get; set; }
    }
}
