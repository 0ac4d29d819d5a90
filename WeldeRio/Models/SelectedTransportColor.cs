/*
 * Pairs a vehicle colour with its display title text.
 */
using Xamarin.Forms;

namespace WeldeRio.Models
{
    public class SelectedTransportColor
    {
        public Color VehicleColor { get; set; }
        public string Title { get; set; }
    }
}
