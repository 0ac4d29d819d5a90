/*
 * Holds a postal address as five free-text strings, none of them checked.
 */
namespace IxteNex.Users
{
    public class Address
    {
        public string Country { get; set; }
        public string HouseNumber { get; set; }
        public string LocalGovernmentArea { get; set; }
        public string Street { get; set; }
        public string State { get; set; }
    }
}
