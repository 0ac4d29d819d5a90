/*
 * Maps this vehicle class's fare from JSON, using the id, origin_destination and total_charge
 * shape of the lorry and bus records.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class SiennaOrPickup
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("origin_destination")]
        public decimal OriginDestination { get; set; }

        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
