/*
 * Runs a rider's delivery screen. On construction it requests location permission and a position.
 * It then copies App.TempOrderList into TempOrders with a running count and sums the service
 * charges into one earnings entry. After that it checks for a cancellation push message. Choosing
 * a drop-off highlights it, sets the destination address and coordinates, and marks the order
 * "Started" both locally and in the realtime repository. It also stores the order's barcode in the
 * destination object, which ScanDeliveryItem passes to ScanQrCodeViewModel. ConfirmOrderCompleted
 * then clears the list and writes the earnings, and Direction turns a Google Maps directions
 * result into map positions.
 */
namespace WeldeRio.ViewModel
{
    using IxmeNex.Services;
    using IxteNex.RealtimeDataModel;
    using IxteNex.RealtimeRepository;
    using IxteNex.Repository;
    using WeldeRio.Helpers;
    using WeldeRio.Models;
    using WeldeRio.Services;
    using WeldeRio.ViewModel.Base;
    using WeldeRio.Views;
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms.GoogleMaps;
    using IxteNex.Monies;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Plugin.Permissions.Abstractions;
    using Plugin.Permissions;
    using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

    public class ScheduleDeliveryViewModel : BaseViewModel
    {
        private readonly IBusinessOwnersRepository _businessOwnersRepository;
        private readonly INavigationService _navigation;
        private readonly IRiderRepository _riderRepository;
        private ObservableCollection<TempOrder> _tempOrders;
        private readonly IGoogleMapsService _googleMapsService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IEarningsRepository _earningsRepository;
        /// <summary>
        /// One reused object; only its BarcodeId is ever set, by ExecuteSelectedDropOff, and it is
        /// the value ScanDeliveryItem hands to the scan page.
        /// </summary>
        private TempOrder destination;
        /// <summary>
        /// Replaced on every GetCurrentLocation call with a fresh source for that request's token.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Becomes true once any drop-off has been selected; ConfirmOrderCompleted clears
        /// TempOrders only when it is true.
        /// </summary>
        private bool droppoffdelivered;
        Earnings _earnings;
        /// <summary>
        /// A single detail entry that GetTempOrders accumulates and UpdateEarnings appends to
        /// _earnings.
        /// </summary>
        EarningDetails _earningsDetails;
        private ObservableCollection<TempOrder> dropOffHistory;
        /// <summary>
        /// A plain field, so changes to it raise no property change notification.
        /// </summary>
        public bool CompleteBttnVisible;
        private ObservableCollection<SelectedDeliveryLocations> _selectedDeliveryLocationsList;
        /// <summary>
        /// Holds the ids of the loaded orders in list order.
        /// </summary>
        public List<String> OrderIds;
        /// <summary>
        /// First holds the first order in the list, which is the pickup point.
        /// ExecuteSelectedDropOff later reassigns it to the chosen order.
        /// </summary>
        TemporaryOrder temporaryOrder;
        private readonly IOrderRealtimeRepository _orderRealtimeRepository;


        public ObservableCollection<TempOrder> TempOrders
        {
            get => _tempOrders;
            set
            {
                if (_tempOrders == value)
                    return;
                _tempOrders = value;
                OnPropertyChanged(nameof(TempOrders));
            }
        }

        public ObservableCollection<TempOrder> DropOffHistory
        {
            get => dropOffHistory;
            set
            {
                if (dropOffHistory == value)
                    return;
                dropOffHistory = value;
                OnPropertyChanged(nameof(DropOffHistory));
            }
        }

        public Command CalculateRouteCommand { get; set; }

        public ICommand UpdatePositionCommand { get; set; }

        public ICommand LoadRouteCommand { get; set; }
       
        public Command GobackCommand { get; set; }
        
        public Command SelectedDropOffCommand { get; set; }
        
        public Command SelectedDeliveryAddressCommand { get; set; }

        public ObservableCollection<SelectedDeliveryLocations> SelectedDeliveryLocationsList
        {
            get => _selectedDeliveryLocationsList;
            set
            {
                if (_selectedDeliveryLocationsList == value)
                    return;
                _selectedDeliveryLocationsList = value;
                OnPropertyChanged(nameof(SelectedDeliveryLocationsList));
            }
        }

        /// <summary>
        /// After loading it equals the number of orders copied. Each TempOrder carries the running
        /// value, 1 to n.
        /// </summary>
        public int Count { get; set; }

        public string DestPointLng { get; set; }
        public string Address { get; set; }
        public string DestPointLat { get; set; }
        public Color PickupBgColor { get; set; }
        public string StartPointLng { get; set; }
        public string StartPointLat { get; set; }


        public ScheduleDeliveryViewModel(IBusinessOwnersRepository businessOwnersRepository, IOrderRealtimeRepository orderRealtimeRepository,
                                         INavigationService navigation, IRiderRepository riderRepository, IGoogleMapsService googleMapsService, IEarningsRepository earningsRepository ,IAnalyticsService analyticsService)
                                         : base(analyticsService)
        {
            this._businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            this._navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            this._riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            this._googleMapsService = googleMapsService ?? throw new ArgumentNullException(nameof(googleMapsService));
            this._earningsRepository = earningsRepository ?? throw new ArgumentNullException(nameof(earningsRepository));
            _pushNotificationService = new PushNotificationService();
            _orderRealtimeRepository = orderRealtimeRepository ?? throw new ArgumentNullException(nameof(orderRealtimeRepository));

            // Background colour for the pickup entry.
            PickupBgColor = Color.FromHex("#E54433");
            TempOrders = new ObservableCollection<TempOrder>();
            // Async void that awaits a location lookup first, so TempOrders fills only after the
            // constructor has returned; a pending cancellation is checked once they are loaded.
            GetTempOrders();
            DropOffHistory = new ObservableCollection<TempOrder>();

            this.GobackCommand = new Command(this.GobackClicked);

            destination = new TempOrder();

            OrderIds = new List<string>();

            // The list starts empty so that UpdateEarnings can add to it straight away.
            _earnings = new Earnings { EarningDetailsList = new List<EarningDetails>() };
            _earningsDetails = new EarningDetails();
            // Async void; if the analytics service reports no internet, an overlay page is pushed
            // while the view model is still being set up.
            this.CheckInternetAvailability();

            CompleteBttnVisible = false;
        }

        private void CheckPushMessage()
        {
            // Runs on the main thread because it clears a bound collection and shows an alert.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (TempOrders != null)
                    {
                        // Only the exact string "Cancelled" counts. It is read once, after the
                        // orders have loaded.
                        if (App.PushNotificationMessage == "Cancelled")
                        {
                            TempOrders.Clear();
                            await Application.Current.MainPage.DisplayAlert("Sorry", "The order has been cancelled", "ok");
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
        }

        public async void GetTempOrders()
        {
            // The returned location is not used; awaiting it makes the permission prompt and
            // position lookup finish before any order is loaded.
            await GetCurrentLocation();

            try
            {
                // The first order's sender position is the pickup destination. Parsing with the
                // invariant culture means "6.45" reads with a dot whatever the device culture. A
                // null list or an unparsable number is swallowed, but DestPointLat, DestPointLng
                // and Address may already hold the raw strings.
                temporaryOrder = App.TempOrderList.FirstOrDefault();
                if (temporaryOrder != null)
                {
                    DestPointLat = temporaryOrder.SenderLatitude;
                    DestPointLng = temporaryOrder.SenderLongitude;
                    Address = temporaryOrder.SenderStreet;
                    // Stored in App so other code can read the pickup position.
                    App.SenderPosition = new Position(Double.Parse(DestPointLat, CultureInfo.InvariantCulture), Double.Parse(DestPointLng, CultureInfo.InvariantCulture));
                }
            }
            catch (Exception)
            { }

            // Reset before counting, since Count is a public settable property.
            this.Count = 0;
            try
            {
                // One try wraps the whole loop, so a failure on one order stops the loading.
                // Orders already added stay in TempOrders and OrderIds.
                foreach (var order in App.TempOrderList)
                {
                    // Example: with charges "500" then "250.50", Count goes 1 then 2, and Earning
                    // goes from null to "500" to "750.50".
                    this.Count = this.Count + 1;
                    OrderIds.Add(order.Id);
                    TempOrders.Add(new TempOrder
                    {
                        Id = order.Id,
                        SenderName = order.SenderName,
                        SenderId = order.SenderId,
                        CreationDateTime = order.CreationDateTime,
                        OrderNumber = order.OrderNumber,
                        CustomerType = order.CustomerType,
                        SenderContactNumber = order.SenderContactNumber,
                        SenderLatitude = order.SenderLatitude,
                        SenderLongitude = order.SenderLongitude,
                        SenderStreet = order.SenderStreet,
                        SenderLandmarkOrHouseDetails = order.SenderLandmarkOrHouseDetails,
                        ServicesCharge = order.ServicesCharge,
                        DeviceToken = order.DeviceToken,
                        ReceiverName = order.ReceiverName,
                        ReceiverPhoneNumber = order.ReceiverPhoneNumber,
                        ReceiverLatitude = order.ReceiverLatitude,
                        ReceiverLongitude = order.ReceiverLongitude,
                        ReceiverBarcodeId = order.ReceiverBarcodeId,
                        ItemDescription = order.ItemDescription,
                        ReceiverStreet = order.ReceiverStreet,
                        ReceiverHouseNumberOrLandmark = order.ReceiverHouseNumberOrLandmark,
                        SenderAdministrativeLevel2 = order.SenderAdministrativeLevel2,
                        OrderStatus = "Start",
                        Count = this.Count,
                        BarcodeId = order.BarcodeId,
                        BackgroundColor = Color.Black,
                        Selected = false
                    });
                    // Each order's charge adds to the earning; the date is the last order's.
                    _earningsDetails.Earning = (decimal.Parse(_earningsDetails.Earning ?? "0", CultureInfo.InvariantCulture)
                        + decimal.Parse(order.ServicesCharge, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                    _earningsDetails.DateEarned = order.CreationDateTime; 
                }
                    
            }
            catch (Exception)
            {}

            // Runs last, so a cancellation clears the orders that were just loaded.
            this.CheckPushMessage();
        }
        
        /// <summary>
        /// The result depends on the path. It returns a fresh fix when permission is granted and
        /// the lookup succeeds. It returns null if the lookup returns null or the outer block
        /// throws. It returns a new empty Location when permission is refused or the lookup throws.
        /// </summary>
        public async Task<Location> GetCurrentLocation()
        {
            try
            {
                Location fetchedlocation = new Location();
                try
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
                    if (status != PermissionStatus.Granted)
                    {
                        // The rationale alert is shown only when the platform asks for one, and it
                        // comes before the permission request.
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                        {
                            await Application.Current.MainPage.DisplayAlert("Need Location", "Allow access to use your location", "OK");
                        }
                        status = await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
                    }
                    if (status == PermissionStatus.Granted)
                    {
                        try
                        {
                            // Medium accuracy with a five-second timeout; a timeout lands in the
                            // empty catch.
                            var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(5));
                            cts = new CancellationTokenSource();
                            fetchedlocation = await Geolocation.GetLocationAsync(request, cts.Token);
                            if (fetchedlocation != null)
                            {
                                return fetchedlocation;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch (Exception e)
                {
                    this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Error", "Something went wrong" } });
                }
                return fetchedlocation;
            }
            catch (Exception e)
            {
                this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", "Error" } });
            }
            return null;
        }

        /// <summary>
        /// RemoveDeliveredAddress runs first, so it sees model.Selected as it was before this
        /// selection changes it.
        /// </summary>
        public async void ExecuteSelectedDropOff(TempOrder model)
        {
            this.RemoveDeliveredAddress(model);

            // Matched by Id on a copied list; an unknown model changes nothing, not even the
            // realtime order.
            var index = this.TempOrders.ToList().FindIndex(p => p.Id == model.Id);
            if (index > -1)
            {
                // Copies the barcode that the scan page will check the QR code against.
                destination.BarcodeId = TempOrders[index].BarcodeId;
                // Unselects all entries first, so exactly one entry is selected afterwards.
                UnselectedDropOffs();
                TempOrders[index].Selected = true;
                TempOrders[index].BackgroundColor = Color.FromHex("#c8413a");
                TempOrders[index].OrderStatus = "Started";

                Address = TempOrders[index].ReceiverStreet;
                DestPointLat = TempOrders[index].ReceiverLatitude;
                DestPointLng = TempOrders[index].ReceiverLongitude;

                droppoffdelivered = true;
                // This true is overwritten just below. It stays true only when the last order is
                // selected; with three orders, choosing the third shows the button and choosing
                // the first hides it.
                CompleteBttnVisible = true;

                if (TempOrders.Last().Selected == true)
                {
                    CompleteBttnVisible = true;
                }
                else
                {
                    CompleteBttnVisible = false;
                }

                //Update Realtime Order
                
                temporaryOrder = App.TempOrderList.Find(o => o.Id == model.Id);
                // Changes the shared App.TempOrderList entry with the same Id, then writes it with
                // App.IdToken.
                temporaryOrder.OrderStatus = "Started";
                await _orderRealtimeRepository.UpdateAsync(temporaryOrder, App.IdToken);
            }
        }

        /// <summary>
        /// Acts only when the tapped entry is already selected and is either the first entry or not
        /// found. It then marks that model "Done" and copies every current order into
        /// DropOffHistory. Repeated taps add the same items again.
        /// </summary>
        public void RemoveDeliveredAddress(TempOrder model)
        {
            if (model.Selected == true)
            {
                var index = this.TempOrders.ToList().FindIndex(address => address.Id == model.Id);
                if (index <= 0)
                {
                    model.OrderStatus = "Done";
                    foreach (var item in TempOrders)
                    {
                        DropOffHistory.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The earnings are written whether or not a drop-off was selected.
        /// </summary>
        public void ConfirmOrderCompleted()
        {
            if (droppoffdelivered)
            {
                TempOrders.Clear();
            }
            UpdateEarnings();
        }

        /// <summary>
        /// Appends the same accumulated detail object, so each call adds it again. Id and OwnerId
        /// both come from App.BusinessOwnerId.
        /// </summary>
        private async void UpdateEarnings()
        {
            _earnings.Id = App.BusinessOwnerId;
            _earnings.EarningDetailsList.Add(_earningsDetails);
            _earnings.BusinessRegisteredName = App.BusinessRegName;
            _earnings.OwnerId = App.BusinessOwnerId;

            await this._earningsRepository.UpdateAsync(_earnings);
        }

        private void UnselectedDropOffs()
        {
            this.TempOrders.ForEach(item =>
            {
                item.BackgroundColor = Color.Black;
                item.Selected = false;
            });
        }

        /// <summary>
        /// Coordinates are passed as strings. The first route's overview polyline is decoded into
        /// positions, and the method returns null when there are no routes.
        /// </summary>
        internal async Task<List<Position>> Direction(string pickupPointLat, string pickupPointLng, string destinationLat, string destinationLng)
        {
            var direction = await this._googleMapsService.GetDirection(pickupPointLat, pickupPointLng, destinationLat, destinationLng);

            if (direction.Routes != null && direction.Routes.Count > 0)
            {
                return PolylineHelper.Decode(direction.Routes.First().OverviewPolyline.Points).ToList();
            }
            return null;
        }

        /// <summary>
        /// Compares the service's reply with the exact text "No Internet". The overlay is pushed on
        /// the main page's navigation stack, not through _navigation.
        /// </summary>
        public async void CheckInternetAvailability()
        {
            //check Internet availability
            var status = await this.AnalyticsService.TrackInternetAvailability();

            if (status == "No Internet")
            {
                //Push NoInternetOverlay Page
                await Application.Current.MainPage.Navigation.PushAsync(new NoInternetOverlay());
            } 
        }
        public async void GobackClicked()
        {
            await this._navigation.GoBack();
        }

        /// <summary>
        /// Passes the shared destination object; ScanQrCodeViewModel.Init reads its BarcodeId.
        /// </summary>
        public async void ScanDeliveryItem()
        {
            await this._navigation.NavigateTo<ScanQrCodeViewModel, TempOrder>(destination);
        }

        public void CallReceiver(string mobileNumber)
        {
            // Drops the first character and prepends this prefix, so "08031234567" becomes
            // "+2348031234567". An empty or null number throws before the try and reaches the
            // caller.
            var countryCode = "+234";
            var mobile = mobileNumber.Remove(0, 1);
            var number = countryCode + mobile;
            try
            {
                PhoneDialer.Open(number);
            }
            catch (ArgumentNullException anEx)
            {
                this.AnalyticsService.TrackError(anEx, new Dictionary<string, string> { { "Method", "ScheduleDeliveryViewModel.CallReceiver()" } });
            }
            catch (FeatureNotSupportedException ex)
            {
                this.AnalyticsService.TrackError(ex, new Dictionary<string, string> { { "Method", " Phone Dialer is not supported on this device" } });
            }
            catch (Exception e)
            {
                this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", " Other Error has occurred" } });
            }
        }

        /// <summary>
        /// Same pattern as the completion message in ScanQrCodeViewModel: the outer catch covers
        /// opening the file and the inner catch covers sending, each with its own tag.
        /// </summary>
        public async void NotifySender()
        {
            var token = App.SenderDeviceToken;

            var pushMessage = new Dictionary<string, string>();
            pushMessage.Add("Response", "ItemPicked");
            try
            {
                var stream = await FileSystem.OpenAppPackageFileAsync("obbeviafirebaseadminsdk.json");
                try
                {
                    this._pushNotificationService.Accept(token, pushMessage, "Item Picked! ", "Your item is on it's has been picked and it's on it's way to you", stream);
                }
                catch (Exception e)
                {
                    this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Push", "Notification not sent" } });
                }
            }
            catch (Exception e)
            {
                this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", "ScheduleDeliveryViewModel.NotifySender()" } });
            }
        }

        /// <summary>
        /// Every error tracked through here carries the class name under the "Method" key.
        /// </summary>
        public void TrackError(Exception e)
        {
            this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", nameof(ScheduleDeliveryViewModel) } });
        }
    }
}
