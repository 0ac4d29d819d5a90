/*
 * Maps a pending order's flat JSON record: sender and receiver contacts, coordinates and
 * addresses, barcodes, charge, status, schedule, duration and distance. Every property is a
 * string, including order number, charge and distance, so numeric or time logic must parse them.
 * Unlike Order, it holds a single receiver.
 */
using Newtonsoft.Json;

namespace IxteNex.RealtimeDataModel
{
    public class TemporaryOrder
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sender_id")]
        public string SenderId { get; set; }

        [JsonProperty("creation_date_time")]
        public string CreationDateTime { get; set; }

        /// <summary>
        /// Held as text, whereas Order.OrderNumber is a long, so copying between them needs
        /// conversion.
        /// </summary>
        [JsonProperty("order_number")]
        public string OrderNumber { get; set; }

        [JsonProperty("customer_type")]
        public string CustomerType { get; set; }

        [JsonProperty("sender_name")]
        public string SenderName { get; set; }

        [JsonProperty("sender_contact_number")]
        public string SenderContactNumber { get; set; }

        [JsonProperty("sender_lat")]
        public string SenderLatitude { get; set; }

        [JsonProperty("sender_lng")]
        public string SenderLongitude { get; set; }

        [JsonProperty("sender_street")]
        public string SenderStreet { get; set; }

        /// <summary>
        /// Property and JSON key names differ here and for service_charge and
        /// receiver_house_number; the attribute string, not the property name, decides
        /// serialization.
        /// </summary>
        [JsonProperty("sender_landmark")]
        public string SenderLandmarkOrHouseDetails { get; set; }

        [JsonProperty("service_charge")]
        public string ServicesCharge { get; set; }

        [JsonProperty("device_token")]
        public string DeviceToken { get; set; }

        [JsonProperty("receiver_name")]
        public string ReceiverName { get; set; }

        [JsonProperty("receiver_phone_number")]
        public string ReceiverPhoneNumber { get; set; }

        /// <summary>
        /// Distinct from the top-level barcode_id further down; the record keeps a receiver barcode
        /// and a general barcode as two separate fields.
        /// </summary>
        [JsonProperty("receiver_barcode_id")]
        public string ReceiverBarcodeId { get; set; }

        [JsonProperty("item_description")]
        public string ItemDescription { get; set; }

        [JsonProperty("receiver_lat")]
        public string ReceiverLatitude { get; set; }

        [JsonProperty("receiver_lng")]
        public string ReceiverLongitude { get; set; }

        [JsonProperty("receiver_street")]
        public string ReceiverStreet { get; set; }

        [JsonProperty("receiver_house_number")]
        public string ReceiverHouseNumberOrLandmark { get; set; }

        [JsonProperty("sender_administrative_level2")]
        public string SenderAdministrativeLevel2 { get; set; }

        [JsonProperty("barcode_id")]
        public string BarcodeId { get; set; }

        /// <summary>
        /// Free-form status text, not the DeliveryStatus enum; mapping it to Order.Status needs an
        /// explicit parse.
        /// </summary>
        [JsonProperty("order_status")]
        public string OrderStatus { get; set; }

        [JsonProperty("scheduled_time")]
        public string ScheduledTime { get; set; }

        [JsonProperty("duration")]
        public string Duration { get; set; }

        [JsonProperty("distance")]
        public string Distance { get; set; }

    }
}
