/*
 * Wraps a single string value in the ReturnData property.
 */
namespace WeldeRio.Models
{
    public class PopupResult
    {
        public string ReturnData { get; set; }
    }
}
