/*
 * Holds one business registration type as a numeric id and its text.
 */
namespace WeldeRio.Models
{
    public class BusinessRegisteredType
    {
        public int Id { get; set; }
        public string BusinessRegisteredTypes { get; set; }
    }
}
