/*
 * Holds one country's name as a single text property.
 */
namespace WeldeRio.Models
{
    public class CountryModel
    {
        public string Name { get; set; }
    }
}
