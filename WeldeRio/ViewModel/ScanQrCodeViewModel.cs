/*
 * Checks a scanned QR code against the barcode of the order passed in through Init. On a match it
 * sends a push message to the sender, marks the matching entry in App.TempOrderList "Completed"
 * and pushes it to the realtime repository, then navigates back. On a mismatch it shows an alert
 * and stays on the page. Init must run before ConfirmQrCodeInfo, because BarcodeId is only set
 * there. The view model also reads App.SenderDeviceToken and App.IdToken.
 */
namespace WeldeRio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using WeldeRio.Models;
    using WeldeRio.Services;
    using WeldeRio.ViewModel.Base;
    using IxteNex.RealtimeDataModel;
    using IxteNex.RealtimeRepository;
    using IxmeNex.Services;
    using IxteNex.Repository;
    using System.Collections.ObjectModel;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Acr.UserDialogs;

    public class ScanQrCodeViewModel : BaseViewModel<TempOrder>
    {
        private readonly IAuthService _authService;
        private readonly IBusinessOwnersRepository _businessOwnersRepository;
        public readonly INavigationService Navigation;
        private readonly IRiderRepository _riderRepository;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IOrderRealtimeRepository _orderRealtimeRepository;

        private ObservableCollection<TempOrder> _tempOrders;
        private string orderId;
        private TempOrder _tempOrder;
        /// <summary>
        /// Static, so every instance shares one value; only RiderLastLocation sets it, and only
        /// when a last known location exists.
        /// </summary>
        public  static Location RiderLocation { get; set; }
        public ObservableCollection<TempOrder> TempOrders
        {
            get => _tempOrders;
            set
            {
                // This is reference equality, so assigning the same collection instance raises no
                // change notification.
                if(_tempOrders == value)
                    return;
                _tempOrders = value;
                OnPropertyChanged(nameof(TempOrders));
            }
        }

        public string OrderId

        {
            get => orderId;
            // Unlike TempOrders, this raises a notification on every set, even when the value is
            // unchanged.
            set { orderId = value; OnPropertyChanged(nameof(OrderId)); }
        }

        public string DestPointLng { get; set; }
        public string Address { get; set; }
        public string DestPointLat { get; set; }
        /// <summary>
        /// Set by Init from the incoming order. A scan must equal it exactly, case included.
        /// </summary>
        public string BarcodeId {get;set;}
        
        public Command GobackCommand {get;set;}

        public ScanQrCodeViewModel(IAuthService authService,
                                    IBusinessOwnersRepository businessOwnersRepository,
                                    INavigationService navigation,
                                    IRiderRepository riderRepository,
                                    IOrderRealtimeRepository orderRealtimeRepository,
                                    IAnalyticsService analyticsService)
                                    : base(analyticsService)
        {
            this._authService = authService ?? throw new ArgumentNullException(nameof(authService));
            this._businessOwnersRepository = businessOwnersRepository ?? throw new ArgumentNullException(nameof(businessOwnersRepository));
            this.Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            this._riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            this._orderRealtimeRepository = orderRealtimeRepository ?? throw new ArgumentNullException(nameof(orderRealtimeRepository));

            TempOrders = new ObservableCollection<TempOrder>();
            // Built here instead of being passed in, so each view model creates its own instance.
            _pushNotificationService = new PushNotificationService();

            this.GobackCommand = new Command(this.GobackClicked);
        }

        /// <summary>
        /// Does nothing at all while App.TempOrderList is null: no alert and no navigation.
        /// Otherwise the comparison is ordinal and case-sensitive. For example, BarcodeId "AB12"
        /// and a scan of "ab12" show the "Wrong Data" alert.
        /// </summary>
        public void ConfirmQrCodeInfo(String qrCodes)
        {
            if (App.TempOrderList != null)
            {
                if (BarcodeId != qrCodes)
                {
                    this.StatusUncompleted();
                    return;
                }
                this.StatusCompleted();
            }
        }

        /// <summary>
        /// Records the exception, logs its message as a separate event, then asks the analytics
        /// service for an internet check. That check's returned value is not used here.
        /// </summary>
        public void TrackErrorAndAnalytics(Exception e)
        {
            this.AnalyticsService.TrackError(e);
            this.AnalyticsService.TrackEvent(e.Message);
            this.AnalyticsService.TrackInternetAvailability();
        }

        /// <summary>
        /// Async void, so the caller goes on at the first await. The outer catch covers opening the
        /// packaged credentials file. The inner catch covers Accept. The two "Method" tags show
        /// which stage failed.
        /// </summary>
        private async void SendPushNotificationToSender()
        {
            try
            {
                var token = App.SenderDeviceToken;

                var pushMessage = new Dictionary<string, string>();
                // Same "Response" key that ScheduleDeliveryViewModel.NotifySender uses with
                // "ItemPicked"; here the value is "Completed".
                pushMessage.Add("Response", "Completed");

                var stream = await FileSystem.OpenAppPackageFileAsync("obbeviafirebaseadminsdk.json");
                try
                {
                    // The notification body embeds BarcodeId, so it shows whatever Init set.
                    this._pushNotificationService.Accept(token, pushMessage, "Order Delivered ", $"Your Order {BarcodeId} Completed", stream);
                }
                catch (Exception e)
                {
                    this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", "ScanQrCodeViewModel.SendPushNotificationToSender()" } });
                }
            }
            catch (Exception e)
            {
                this.AnalyticsService.TrackError(e, new Dictionary<string, string> { { "Method", "ScanQrCodeViewModel.SendPushNotificationToSender() 2" } });
            }
        }

        /// <summary>
        /// Only shows the alert; no state changes and no navigation, so the user stays on the scan
        /// page.
        /// </summary>
        private void StatusUncompleted()
        {
            UserDialogs.Instance.Alert(new AlertConfig()
            {
                Title = "Wrong Data",
                Message = "Your input is incorrect",
                OkText = "OK"
            });
        }

        /// <summary>
        /// Both calls before GoBack are async void and return at their first await. GoBack is
        /// awaited alone and can finish before the push message or the realtime update completes.
        /// </summary>
        private async void StatusCompleted()
        {
            this.SendPushNotificationToSender();
            this.UpdateTempOrderStatus();
            await this.Navigation.GoBack();
        }

        /// <summary>
        /// Sends the accepted order with this barcode back with OrderStatus "Completed".
        /// </summary>
        private async void UpdateTempOrderStatus()
        {
            // Matches on BarcodeId in the shared list; if barcodes repeat, List.Find returns the
            // first match.
            TemporaryOrder order = App.TempOrderList.Find(o => o.BarcodeId == BarcodeId);
            // This changes the object held in App.TempOrderList itself, so any other code reading
            // that list sees "Completed".
            order.OrderStatus = "Completed";

            // The update is authorized with App.IdToken.
            await _orderRealtimeRepository.UpdateAsync(order, App.IdToken);
        }

        /// <summary>
        /// Bound to GobackCommand in the constructor; the navigation call's result is not awaited
        /// here.
        /// </summary>
        public void GobackClicked()
        {
            this.Navigation.GoBack();
        }
        
        /// <summary>
        /// Clears the selection and resets the background of every item in TempOrders.
        /// </summary>
        private void UnConfirmQrCodeInfo()
        {
            this.TempOrders.ForEach(item =>
            {
                item.Selected = false;
                item.BackgroundColor = Color.Black;
            });
        }

        private void StatusInTransit()
        {
            this.TempOrders.ForEach(item =>
            {
                item.OrderStatus = "In transit";
                item.BackgroundColor = Color.FromHex("");
            });
        }

        /// <summary>
        /// Uses the cached last known fix rather than requesting a new one. Every exception is
        /// swallowed, so RiderLocation keeps its previous value on failure.
        /// </summary>
        private async void RiderLastLocation()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    // Only latitude and longitude are copied; altitude appears only in the console
                    // line.
                    RiderLocation = new Location(location.Latitude, location.Longitude);
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (FeatureNotEnabledException)
            {
            }
            catch (PermissionException)
            {
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Appends without clearing first, so a second call adds every order again. Each copy is
        /// stamped "Completed" whatever the source status is.
        /// </summary>
        private void DeliveryLocationList()
        {
            foreach (var order in App.TempOrderList)
            {
                TempOrders.Add(new TempOrder
                {
                    Id = order.Id,
                    BarcodeId = order.BarcodeId,

                    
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
                    OrderStatus = "Completed",

                });
            }
        }

        /// <summary>
        /// Receives the TempOrder given to NavigateTo, which
        /// ScheduleDeliveryViewModel.ScanDeliveryItem builds with only BarcodeId filled. If temp is
        /// null, reading BarcodeId throws and the catch only prints it, leaving BarcodeId unset.
        /// </summary>
        public override void Init(TempOrder temp)
        {
            try
            {
                base.Init(temp);
                _tempOrder = temp;
                this.BarcodeId = temp.BarcodeId;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
