/*
 * Maps a rider's live record from JSON keys to properties: identity, transport, device token,
 * coordinates, availability and contact details.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class RiderRealtimeData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("transport_type")]
        public string TransportType { get; set; }

        [JsonProperty("device_token")]
        public string DeviceToken { get; set; }

        /// <summary>
        /// Coordinates are strings, so distance work must parse them first.
        /// </summary>
        [JsonProperty("lat")]
        public string Latitude { get; set; }

        [JsonProperty("lng")]
        public string Longitude { get; set; }

        /// <summary>
        /// A JSON bool; when the key is absent, it stays false, the default for bool.
        /// </summary>
        [JsonProperty("on_a_job")]
        public bool OnAJob { get; set; }

        /// <summary>
        /// Shares the administrative_level_1 key with PickupLocation.
        /// </summary>
        [JsonProperty("administrative_level_1")]
        public string AdministrativeLevel1 { get; set; }

        [JsonProperty("vehicle_reg_number")]
        public string VehicleRegNumber { get; set; }

        [JsonProperty("transport_color")]
        public string TransportColor { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("profile_photo")]
        public string ProfilePhoto { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }
    }
}
