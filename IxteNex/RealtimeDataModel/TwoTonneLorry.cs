/*
 * Maps a two-tonne lorry fare from JSON with the shared id, origin_destination and total_charge
 * shape.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class TwoTonneLorry
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("origin_destination")]
        public decimal OriginDestination { get; set; }

        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
