namespace IxteNex.Delivery
{
    /// <summary>
    /// One end of a delivery: the sender, or one of the receivers.
    /// </summary>
    public class DeliveryInfo
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Street { get; set; }
        public string LandmarkOrHouseDetails { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string BarcodeId { get; set; }
        public string ItemDescription { get; set; }
    }
}
