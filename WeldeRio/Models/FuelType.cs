/*
 * Holds one fuel type's title as a single text property.
 */
namespace WeldeRio.Models
{
    public class FuelType
    {
        public string Title { get; set; }
    }
}
