/*
 * Maps a three-tonne lorry fare from JSON: id, origin_destination decimal and total_charge
 * decimal, like the other lorry records.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class ThreeTonneLorry
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("origin_destination")]
        public decimal OriginDestination { get; set; }

        [JsonProperty("total_charge")]
        public decimal TotalCharge { get; set; }
    }
}
