/*
 * Builds the list of stops for a scheduled trip from the orders held in App.TempOrderList and lets
 * the user open navigation to one of them. The constructor starts GetTempOrderHistory without
 * awaiting it. That method first asks for location permission and a fix, then records the first
 * order's sender as the current destination and as App.SenderPosition, and copies the orders into
 * TempOrders with a 1-based Count. ExecuteSelectedDropOff matches TempOrders against BarcodeIds,
 * highlights the match, switches the destination to that row's receiver and hands the coordinates
 * to an external map app. Direction turns a Google directions result into map positions for a
 * route line.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.GoogleMaps;
using IxmeNex.Services;
using IxteNex.Repository;
using IxteNex.RealtimeDataModel;
using IxteNex.RealtimeRepository;
using WeldeRio.Helpers;
using WeldeRio.Models;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;

namespace WeldeRio.ViewModel
{
    public class ScheduledTripsHistoryViewModel : BaseViewModel
    {
        public INavigationService Navigation;
        private IOrderRepository _orderRepository;
        private IOrderRealtimeRepository _orderRealtimeRepository;
        private IRiderRealtimeRepository _riderRealtimeRepository;
        public Command GoBackCommand { get; set; }
        private IPushNotificationService _pushNotificationService;
        private readonly IGoogleMapsService _googleMapsService;
     
        /// <summary>
        /// Replaced by each GetCurrentLocation call that reaches the geolocation lookup, so it
        /// holds the token source of the latest lookup only.
        /// </summary>
        private CancellationTokenSource cts;
        private ObservableCollection<TempOrder> _tempOrders;
        public ObservableCollection<TempOrder> TempOrders
        {
            get
            {
                return _tempOrders;
            }
            set
            {
                // A same-reference assignment returns early, so bindings are notified only when
                // the collection object really changes.
                if (_tempOrders == value)
                {
                    return;
                }
                _tempOrders = value;
                OnPropertyChanged("TempOrders");
            }
        }
        /// <summary>
        /// Destination coordinates are kept as text and parsed with the invariant culture when
        /// used; they hold the first order's sender after loading and a receiver after
        /// ExecuteSelectedDropOff.
        /// </summary>
        public string DestPointLat { get; set; }
        public string DestPointLng { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// The barcodes ExecuteSelectedDropOff looks for; the list is empty after construction, so
        /// no row is selected until it is filled.
        /// </summary>
        public List<string> BarcodeIds { get; set; }
        public ScheduledTripsHistoryViewModel(
            INavigationService navigation,
            IOrderRepository orderRepository,
            IOrderRealtimeRepository orderRealtimeRepository,
            IRiderRealtimeRepository riderRealtimeRepository,
            IPushNotificationService pushNotificationService,
            IGoogleMapsService googleMapsService,
            IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _orderRepository = orderRepository ?? throw new ArgumentNullException(nameof(orderRepository));
            _orderRealtimeRepository = orderRealtimeRepository ?? throw new ArgumentNullException(nameof(orderRealtimeRepository));
            _riderRealtimeRepository = riderRealtimeRepository ?? throw new ArgumentNullException(nameof(riderRealtimeRepository));
            _pushNotificationService = pushNotificationService ?? throw new ArgumentNullException(nameof(pushNotificationService));
            _googleMapsService = googleMapsService ?? throw new ArgumentNullException(nameof(googleMapsService));
            BarcodeIds = new List<string>();
            GoBackCommand = new Command(GobackClicked);
            TempOrders = new ObservableCollection<TempOrder>();

            // GetTempOrderHistory is async void and is not awaited, so the constructor returns
            // before TempOrders is filled, and bindings see rows arrive through the collection's
            // change events.
            GetTempOrderHistory();
        }
        public async void GetTempOrderHistory()
        {
            // Awaiting the location step first means any permission prompt is dealt with before
            // the list is built.
            await GetCurrentLocation();

            try
            {
                var firstOrder = App.TempOrderList.FirstOrDefault();
                if (firstOrder != null)
                {
                    DestPointLat = firstOrder.SenderLatitude;
                    DestPointLng = firstOrder.SenderLongitude;
                    Address = firstOrder.SenderStreet;
                    // InvariantCulture makes a value such as "6.45" parse with a dot whatever the
                    // device culture. A null or malformed value throws and the catch below runs,
                    // and no rows are added because the loop has not started yet.
                    App.SenderPosition = new Position(Double.Parse(DestPointLat, CultureInfo.InvariantCulture), Double.Parse(DestPointLng, CultureInfo.InvariantCulture));
                }

                // Count numbers rows from 1 in list order, so three orders get 1, 2 and 3.
                int count = 0;
                // Each call appends to TempOrders without clearing it; if copying fails part-way,
                // the rows added before the failure stay.
                foreach (var item in App.TempOrderList)
                {
                    count += 1;
                    // Each order is copied field by field into a new TempOrder, so the row objects
                    // are separate from the ones in App.TempOrderList.
                    TempOrders.Add(new TempOrder
                    {
                        Id = item.Id,
                        BarcodeId = item.BarcodeId,
                        SenderName = item.SenderName,
                        SenderId = item.SenderId,
                        CreationDateTime = item.CreationDateTime,
                        OrderNumber = item.OrderNumber,
                        CustomerType = item.CustomerType,
                        SenderContactNumber = item.SenderContactNumber,
                        SenderLatitude = item.SenderLatitude,
                        SenderLongitude = item.SenderLongitude,
                        SenderStreet = item.SenderStreet,
                        SenderLandmarkOrHouseDetails = item.SenderLandmarkOrHouseDetails,
                        ServicesCharge = item.ServicesCharge,
                        DeviceToken = item.DeviceToken,
                        ReceiverName = item.ReceiverName,
                        ReceiverPhoneNumber = item.ReceiverPhoneNumber,
                        ReceiverLatitude = item.ReceiverLatitude,
                        ReceiverLongitude = item.ReceiverLongitude,
                        ReceiverBarcodeId = item.ReceiverBarcodeId,
                        ItemDescription = item.ItemDescription,
                        ReceiverStreet = item.ReceiverStreet,
                        ReceiverHouseNumberOrLandmark = item.ReceiverHouseNumberOrLandmark,
                        SenderAdministrativeLevel2 = item.SenderAdministrativeLevel2,
                        Count = count
                    });

                }

            }
            catch (Exception e)
            {
                AnalyticsService.TrackError(e);
            }
        }
        public async void ExecuteSelectedDropOff()
        {
            // Finds the first row, in list order, whose BarcodeId appears in BarcodeIds; FindIndex
            // gives -1 when none matches, and then nothing changes.
            var index = TempOrders.ToList().FindIndex(p => BarcodeIds.Any(id => id == p.BarcodeId));
            if (index > -1)
            {
                // Clearing every row first leaves exactly one row selected and highlighted.
                UnselectedDropOffs();
                TempOrders[index].Selected = true;
                TempOrders[index].BackgroundColor = Color.FromHex("#c8413a");
                TempOrders[index].OrderStatus = "Started";
                // The destination moves from the sender to this row's receiver, and these are the
                // values passed to the map app.
                Address = TempOrders[index].ReceiverStreet;
                DestPointLat = TempOrders[index].ReceiverLatitude;
                DestPointLng = TempOrders[index].ReceiverLongitude;

                try
                {
                    var location = new Location(Double.Parse(DestPointLat, CultureInfo.InvariantCulture), Double.Parse(DestPointLng, CultureInfo.InvariantCulture));
                    // The Google Maps URL scheme is used when the device can open it; the query
                    // has the form "lat,lng(address)", for example 6.5,3.3(Main St).
                    if (await Launcher.CanOpenAsync("comgooglemaps://"))
                    {
                        await Launcher.OpenAsync("comgooglemaps://?q=" + DestPointLat + "," + DestPointLng + "(" + Address + ")");
                    }
                    else
                    {
                        // Otherwise the platform map opens with driving directions to the parsed
                        // location, labelled with the address.
                        var options = new MapLaunchOptions
                        {
                            NavigationMode = NavigationMode.Driving,
                            Name = Address
                        };
                        await Xamarin.Essentials.Map.OpenAsync(location, options);
                    }
                }
                catch (Exception e)
                {
                    // A drop-off without a readable position: no map to open.
                    AnalyticsService.TrackError(e);
                }
            }

        }
        private void UnselectedDropOffs()
        {
            // ForEach is the Xamarin.Forms.Internals extension over the collection; it sets every
            // row back to unselected and black.
            TempOrders.ForEach(item =>
            {
                item.Selected = false;
                item.BackgroundColor = Color.Black;
            });
        }

        /// <summary>
        /// Returns a device fix when permission is granted and one arrives within five seconds. If
        /// permission is refused or either lookup throws, it returns the default-constructed
        /// Location made at the start. If the lookup itself returns null, that null is returned,
        /// because it has overwritten the default.
        /// </summary>
        public async Task<Location> GetCurrentLocation()
        {
            var location = new Location();
            try
            {
                var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync<Plugin.Permissions.LocationPermission>();
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    // The explanatory alert appears only when the platform says a rationale should
                    // be shown, and it always comes before the system request.
                    if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Location))
                    {
                        await Application.Current.MainPage.DisplayAlert("Need Location", "Allow access to use your location", "OK");
                    }

                    status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.LocationPermission>();
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    try
                    {
                        // Medium accuracy with a five-second timeout keeps the wait short.
                        var locationrequest = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(5));
                        cts = new CancellationTokenSource();
                        location = await Geolocation.GetLocationAsync(locationrequest, cts.Token);
                        if (location != null)
                        {
                            return location;
                        }

                    }
                    catch (Exception)
                    {

                    }

                }
            }
            catch (Exception)
            {

            }
            return location;
        }

        /// <summary>
        /// Asks the maps service for directions and decodes the overview polyline of the first
        /// route into positions. It returns null when the result has no routes, so callers must
        /// check for null before drawing.
        /// </summary>
        internal async Task<List<Xamarin.Forms.GoogleMaps.Position>> Direction(string pickupPointLat, string pickupPointLng, string destinationLat, string destinationLng)
        {
            var result = await _googleMapsService.GetDirection(pickupPointLat, pickupPointLng, destinationLat, destinationLng);
            if (result.Routes != null && result.Routes.Count > 0)
            {
                var positions = PolylineHelper.Decode(result.Routes.First().OverviewPolyline.Points);
                return positions.ToList();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Bound to GoBackCommand; it only asks the navigation service to go back.
        /// </summary>
        public void GobackClicked()
        {
            Navigation.GoBack();
        }
    }
}
