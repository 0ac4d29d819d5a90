/*
 * Mirrors the bike fare shape for cars, mapping snake_case JSON keys onto base, per-kilometre,
 * per-minute, extra-stop and total decimal fares.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class CarPrice
    {
        /// <summary>
        /// The attribute fixes the JSON key, so renaming a property leaves serialization unchanged.
        /// </summary>
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("car_base_fare")]
        public decimal CarBaseFare { get; set; }

        [JsonProperty("car_per_km_fare")]
        public decimal CarPerKmFare { get; set; }

        [JsonProperty("car_per_min_fare")]
        public decimal CarPerMinFare { get; set; }

        [JsonProperty("car_additional_stop_fare")]
        public decimal CarAdditionalStopFare { get; set; }

        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
