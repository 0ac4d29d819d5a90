/*
 * Describes one transport option for display: an icon, colours, a title, descriptions, and the
 * Selected and IsExpanded flags. None of its properties raise change notifications.
 */
using Xamarin.Forms;

namespace WeldeRio.Models
{
    public class SelectedTransportType
    {
        public string Icon { get; set; }
        public Color BackgroundColor { get; set; }
        public bool Selected { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string MeasurementDescription { get; set; }
        public bool IsExpanded { get; set; }
    }
}
