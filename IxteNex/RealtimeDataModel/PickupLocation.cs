/*
 * Maps a pickup point from JSON: lat and lng arrive as strings, alongside the first administrative
 * level.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class PickupLocation
    {
        [JsonProperty("lat")]
        public string Latitude { get; set; }

        [JsonProperty("lng")]
        public string Longitude { get; set; }

        [JsonProperty("administrative_level_1")]
        public string AdministrativeLevel1 { get; set; }
    }
}
