/*
 * Supplies an order screen with the placed orders held in App, the rider's live location and a
 * driving route. The constructor shares App.PlacedOrder as OrderPlaced and fills the single-order
 * text properties from it. GetMapTracking reads the rider's realtime entry and turns its string
 * coordinates into a Location. Direction asks the Google Maps service for directions between two
 * points and decodes the first route's overview polyline into positions.
 */
using IxteNex.RealtimeRepository;
using IxteNex.Repository;
using WeldeRio.Helpers;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using IxteNex.RealtimeDataModel;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WeldeRio.ViewModel
{
    public class OrderPageViewModel : BaseViewModel
    {
        private  INavigationService _navigationService;
        private IRiderRepository _riderRepository;
        private IRiderRealtimeRepository _riderRealtimeRepository;
        private IOrderRealtimeRepository _orderRealtimeRepository;
        private ObservableCollection<TempOrder> _tempOrders;

        public readonly IGoogleMapsService _googleMapsService;
        public List<string>  BarcodeIds;
        public TempOrder TempOrder;
        CancellationTokenSource cts;
        ObservableCollection<TemporaryOrder> _orderPlaced;
        ObservableCollection<TemporaryOrder> _orderCompleted;
        ObservableCollection<TemporaryOrder> _orderCancelled;
        private string _deliveryAddresses;
        private string _senderAddress;
        private string _dropOffAddress;
        private string _creationDateTime;
        private string _serviceCharge;
        private RiderRealtimeData rider;
        public string DestPointLng { get; set; }
        public string DestPointLat { get; set; }
        public Command NavigateBackCommand { get; }
        /// <summary>
        /// OrderPlaced, OrderCompleted and OrderCancelled compare by reference, so assigning the
        /// same collection again raises no change event. Additions and removals inside a collection
        /// are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<TemporaryOrder> OrderPlaced
        {
            get { return _orderPlaced; }
            set
            {
                if (_orderPlaced == value) return;
                _orderPlaced = value;
                OnPropertyChanged("OrderPlaced");
            }
        }
        public ObservableCollection<TemporaryOrder> OrderCompleted
        {
            get { return _orderCompleted; }
            set
            {
                if (_orderCompleted == value) return;
                _orderCompleted = value;
                OnPropertyChanged("OrderCompleted");
            }
        }
        public ObservableCollection<TemporaryOrder> OrderCancelled
        {
            get { return _orderCancelled; }
            set
            {
                if (_orderCancelled == value) return;
                _orderCancelled = value;
                OnPropertyChanged("OrderCancelled");
            }
        }

        public string CreationDateTime
        {
            get => _creationDateTime;
            set
            {
                SetProperty(ref _creationDateTime, value);
            }
        }
        public string ServiceCharge
        {
            get => _serviceCharge;
            set
            {
                SetProperty(ref _serviceCharge, value);
            }
        }
        public string DropOffAddress
        {
            get => _dropOffAddress;
            set
            {
                SetProperty(ref _dropOffAddress, value);
            }
        }
        public string SenderAddress
        {
            get => _senderAddress;
            set
            {
                SetProperty(ref _senderAddress, value);
            }
        }
        /// <summary>
        /// Status has no change notification, so a bound view only sees the value present when it
        /// reads it.
        /// </summary>
        public string Status { get; set; }
               public string DeliveryAddresses
        {
            get => _deliveryAddresses;
            set
            {
                if (_deliveryAddresses == value) return;
                _deliveryAddresses = value;
                OnPropertyChanged("DeliveryAddresses");
            }
        }
        public OrderPageViewModel(INavigationService navigationService, IRiderRepository riderRepository,
            IGoogleMapsService googleMapsService, IRiderRealtimeRepository riderRealtimeRepository, IOrderRealtimeRepository orderRealtimeRepository, IAnalyticsService analyticsService)
            : base(analyticsService)
        {

            _navigationService = navigationService ??
                                 throw new ArgumentNullException(nameof(navigationService));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _googleMapsService = googleMapsService ?? throw new ArgumentNullException(nameof(googleMapsService));
            _riderRealtimeRepository = riderRealtimeRepository ?? throw new ArgumentNullException(nameof(riderRealtimeRepository));
            _orderRealtimeRepository = orderRealtimeRepository ?? throw new ArgumentNullException(nameof(orderRealtimeRepository));
            
            NavigateBackCommand = new Command(GobackClicked);
            // OrderPlaced becomes the same collection instance as App.PlacedOrder, so items added
            // there also show up here.
            OrderPlaced = App.PlacedOrder;
            TempOrder = new TempOrder();
            GetOrderPlaced();
        }

        private void GetOrderPlaced()
        {

            // Each pass overwrites the same properties, so after the loop they hold the last
            // order's values: for orders A then B, SenderAddress ends as B's SenderStreet. With no
            // orders they keep their defaults, and a null App.PlacedOrder throws from the
            // constructor.
            foreach (var order in App.PlacedOrder)
            {
                CreationDateTime = order.CreationDateTime;
                Status = order.OrderStatus;
                SenderAddress = order.SenderStreet;
                DropOffAddress = order.ReceiverStreet;
                ServiceCharge = order.ServicesCharge;
            }
        }
       
       internal void OrderStatus(string orderStatus)
        {
           
        }
       internal void GobackClicked()
        {
        }

        /// <summary>
        /// Reads the rider's realtime entry by App.Id. Coordinates are stored as strings, with a
        /// point for the decimals whatever the device's culture. The empty strings written at login make double.Parse throw
        /// FormatException.
        /// </summary>
        public async Task<Location> GetMapTracking()
        {
            // Only Id is set on the lookup object, and the rider field is replaced on every call.
            rider = new RiderRealtimeData();
            rider.Id = App.Id;
            var riderLocation = await _riderRealtimeRepository.GetAsync(rider, App.IdToken);
            return new Location(double.Parse(riderLocation.Latitude, CultureInfo.InvariantCulture), double.Parse(riderLocation.Longitude, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// The arguments go to the service as strings, in the order pickup latitude, pickup
        /// longitude, destination latitude, destination longitude.
        /// </summary>
        internal async Task<List<Position>> Direction(string pickupPointLat, string pickupPointLng,
          string  destinationLat, string destinationLng)
         {

            var directionObj = await _googleMapsService.GetDirection(pickupPointLat, pickupPointLng,
                destinationLat, destinationLng);


             // With no routes the result is null rather than an empty list, so callers must check
             // before drawing. When several routes come back, only the first is used.
             if (directionObj.Routes != null && directionObj.Routes.Count > 0)
             {
                 var points = directionObj.Routes.First().OverviewPolyline.Points;
                // PolylineHelper.Decode turns the encoded overview polyline string into positions,
                // and ToList collects them into a list.
                return PolylineHelper.Decode(points).ToList();

             }


             else
             {
                 return null;
             }
        }

    }
}
