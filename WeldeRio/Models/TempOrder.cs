/*
 * Models one accepted order as a bindable row: sender, receiver and charge details as plain text,
 * plus three properties that notify when set. Those setters share OnPropertyChanged, which raises
 * PropertyChanged with the caller's property name so bindings refresh that one value. The other
 * properties raise nothing, so changing them after the row is bound leaves the view as it was.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace WeldeRio.Models
{
    /// <summary>
    /// An accepted order as a drop-off row. Selected, BackgroundColor and OrderStatus change
    /// while the row is shown, so they notify.
    /// </summary>
    public class TempOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing stores for the three notifying properties; if they are set directly rather than
        /// through those properties, bindings miss the change.
        /// </summary>
        private bool _selected;
        private Color _backgroundColor;
        private string _orderStatus;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string BarcodeId { get; set; }
        public string SenderName { get; set; }
        public string SenderId { get; set; }
        public string CreationDateTime { get; set; }
        public string OrderNumber { get; set; }
        public string CustomerType { get; set; }
        public string SenderContactNumber { get; set; }
        public string SenderLatitude { get; set; }
        public string SenderLongitude { get; set; }
        public string SenderStreet { get; set; }
        public string SenderLandmarkOrHouseDetails { get; set; }
        public string ServicesCharge { get; set; }
        public string DeviceToken { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhoneNumber { get; set; }
        public string ReceiverLatitude { get; set; }
        public string ReceiverLongitude { get; set; }
        public string ReceiverBarcodeId { get; set; }
        public string ItemDescription { get; set; }
        public string ReceiverStreet { get; set; }
        public string ReceiverHouseNumberOrLandmark { get; set; }
        public string SenderAdministrativeLevel2 { get; set; }
        public int Count { get; set; }

        public string OrderStatus
        {
            get => _orderStatus;
            // Raises the event on every set, even when the value is unchanged.
            set { _orderStatus = value; OnPropertyChanged(); }
        }

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set { _backgroundColor = value; OnPropertyChanged(); }
        }

        public bool Selected
        {
            get => _selected;
            set { _selected = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// CallerMemberName fills in the setter's property name, so setting Selected raises with
        /// "Selected"; with no subscriber, nothing is raised.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
