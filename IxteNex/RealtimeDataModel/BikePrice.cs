/*
 * Maps a bike fare record from JSON via Newtonsoft attributes: base, per-kilometre, per-minute and
 * extra-stop fares plus a total, all decimals.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class BikePrice
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("bike_base_fare")]
        public decimal BikeBaseFare { get; set; }

        [JsonProperty("bike_per_km_fare")]
        public decimal BikePerKmFare { get; set; }

        [JsonProperty("bike_per_min_fare")]
        public decimal BikePerMinFare { get; set; }

        [JsonProperty("bike_additional_stop_fare")]
        public decimal BikeAdditionalStopFare { get; set; }

        /// <summary>
        /// Read as sent; this class does not compute it from the component fares.
        /// </summary>
        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
