/*
 * Holds one state's name as a single text property.
 */
namespace WeldeRio.Models
{
    public class StatesModel
    {
        public string NameOfState { get; set; }
    }
}
