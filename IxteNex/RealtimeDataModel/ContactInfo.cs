/*
 * Maps two customer-care contact strings, one for vendors, from snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class ContactInfo
    {
        [JsonProperty("customer_care_vendor")]
        public string CustomerCareVendor { get; set; }

        [JsonProperty("customer_care")]
        public string CustomerCare { get; set; }

    }
}
