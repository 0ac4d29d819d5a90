/*
 * Holds one vehicle brand as a single settable title string.
 */
namespace WeldeRio.Models
{
    public class VehicleBrands
    {
        public string Title { get; set; }
    }
}
