 /*
  * Shows an incoming order's details in a popup and reports whether the user accepts or rejects
  * it. The constructor copies the order values from static App properties into this popup's
  * properties. Accept and Reject each send a MessagingCenter message from this popup and then
  * dismiss it, using the same string as the popup's result.
  */
 using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml; 

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPushNotificationPopup : Popup
    {
        /// <summary>
        /// Backing fields for the notifying properties; each setter raises OnPropertyChanged so
        /// that bound views refresh.
        /// </summary>
        string _deliveryDuration;
        string _senderStreet;
        string _nameOfSender;
        string _totalDistanceOfTrip;
        string _orderCount;
        string _serviceCharge;
        /// <summary>
        /// Unlike the other properties, setting OrderNumber raises no change notification.
        /// </summary>
        public string OrderNumber
        {
            get;
            set;
        }
        public string DeliveryDuration
        {
            get
            {
                return _deliveryDuration;
            }

            set
            {
                _deliveryDuration = value;
                OnPropertyChanged(nameof(DeliveryDuration));
            }
        }
        public string SenderStreet
        {
            get
            {
                return _senderStreet;
            }

            set
            {
                _senderStreet = value;
                OnPropertyChanged(nameof(SenderStreet));
            }
        }
        public string NameOfSender
        {
            get
            {
                return _nameOfSender;
            }

            set
            {
                _nameOfSender = value;
                OnPropertyChanged(nameof(NameOfSender));
            }
        }
        public string TotalDistanceOfTrip
        {
            get
            {
                return _totalDistanceOfTrip;
            }

            set
            {
                _totalDistanceOfTrip = value;
                OnPropertyChanged(nameof(TotalDistanceOfTrip));
            }
        }
        public string OrderCount
        {
            get
            {
                return _orderCount;
            }

            set
            {
                _orderCount = value;
                OnPropertyChanged(nameof(OrderCount));
            }
        } 
        public string ServiceCharge
        {
            get
            {
                return _serviceCharge;
            }

            set
            {
                _serviceCharge = value;
                OnPropertyChanged(nameof(ServiceCharge));
            }
        }

        public OrderPushNotificationPopup()
        {
            InitializeComponent();
            // Data runs after InitializeComponent, so the XAML elements already exist when the
            // setters raise their notifications.
            Data();

        }

        /// <summary>
        /// Reads whatever App holds at call time, so calling Data again refreshes the popup with
        /// the latest order values.
        /// </summary>
        public void Data()
        {
            SenderStreet = App.PickupStreet;
            NameOfSender = App.SenderName;
            OrderCount = App.OrderCount;
            OrderNumber = App.OrderNum;
            ServiceCharge = App.ServicesCharge;
            DeliveryDuration = App.TotalDurationOfJourney;
            TotalDistanceOfTrip = App.TotalDistanceOfJourney;
        }
        private void Reject(object sender, EventArgs e)
        {
            // The message is sent before dismissing, with this popup as the sender, so subscribers
            // can act on the choice. Callers awaiting the popup get "Reject" as its result.
            MessagingCenter.Send(this, "Reject");
            this.Dismiss("Reject");
        }

        /// <summary>
        /// Mirrors Reject, but with "Accept" as both the message and the result.
        /// </summary>
        private void Accept(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "Accept");
            this.Dismiss("Accept");
        }
    }
}
