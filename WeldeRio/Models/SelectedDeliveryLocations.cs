/*
 * Holds a single Id string for a delivery location entry.
 */
namespace WeldeRio.Models
{
    public class SelectedDeliveryLocations
    {
        public string Id { get; set; }
    }
}
