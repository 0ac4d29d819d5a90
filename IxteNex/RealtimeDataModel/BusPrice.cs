using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    /// <summary>
    /// Bus price; a single origin-to-destination amount and not the per-km fields.
    /// </summary>
    public class BusPrice
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("origin_destination")]
        public decimal OriginDestination { get; set; }

        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
