/*
 * Groups a rider's id, phone number, names and active flag as text, with the photo held as a
 * Xamarin.Forms ImageSource.
 */
using Xamarin.Forms;

namespace WeldeRio.Models
{
    public class RiderDetail
    {        
        public string RiderId { get; set; }
        public string RiderPhone { get; set; }
        public string RiderFirstName { get; set; }
        public string RiderLastName { get; set; }
        public ImageSource RiderPhoto { get; set; }
        public string RiderActive { get; set; }
    }
}
