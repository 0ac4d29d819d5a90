/*
 * Drives the rider's start screen by copying the pending order's details from static App
 * properties into bindable properties. It answers an order request with a push message, and it
 * writes the rider's position to a realtime store. Accepting sends the rider's details to the
 * sender's device token, loads temporary orders into App.TempOrderList, marks the rider as on a
 * job, then opens the schedule screen. GetLocation reverse-geocodes the Latitude and Longitude set
 * on this object and writes the rider as free. The other commands navigate to other view models or
 * open the phone dialer.
 */
using IxmeNex.Services;
using WeldeRio.Services;
using WeldeRio.ViewModel.Base;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using IxteNex.RealtimeDataModel;
using Acr.UserDialogs;
using IxteNex.Repository;
using IxteNex.RealtimeRepository;
using Xamarin.Forms.GoogleMaps;
using WeldeRio.Views;

namespace WeldeRio.ViewModel
{
    public class StartViewmodel : BaseViewModel
    {
        readonly INavigationService Navigation;
        IAuthService _authService;

        private readonly IOrderRepository _orderRepository;
        private readonly IOrderRealtimeRepository _orderRealtimeRepository;
        private readonly IRiderRealtimeRepository _riderRealtimeRepository;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IGoogleMapsService _googleMapsService;
        /// <summary>
        /// Filled by GetLocation from the administrative_area_level_2 component of the geocoding
        /// result.
        /// </summary>
        public string PickUPLGA { get; set; }
        public ImageSource UserLogo { get; set; }
        private RiderRealtimeData _riderRealtimeData;
        private List<RiderRealtimeData> _nearestRidersList;
        private KeyValuePair<RiderRealtimeData, double> _closestRider;
        private string count;
        private Dictionary<RiderRealtimeData, double> _driverDataDetails;

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        private bool _toggled;
        public bool Toggled
        {
            get { return _toggled; }
            set
            {
                _toggled = value;
                OnPropertyChanged(nameof(Toggled));
            }
        }

        private string _deliveryDuration;
        public string DeliveryDuration
        {
            get { return _deliveryDuration; }
            set
            {
                _deliveryDuration = value;
                OnPropertyChanged(nameof(DeliveryDuration));
            }
        }

        private string _senderStreet;
        public string SenderStreet
        {
            get { return _senderStreet; }
            set
            {
                _senderStreet = value;
                OnPropertyChanged(nameof(SenderStreet));
            }
        }
        private string _nameOfSender;
        public string NameOfSender
        {
            get { return _nameOfSender; }
            set
            {
                _nameOfSender = value;
                OnPropertyChanged(nameof(NameOfSender));
            }
        }
        private string _serviceCharge;
        private static System.Timers.Timer aTimer;

        public string TotalDistanceOfTrip
        {
            get { return _totalDistanceOfTrip; }
            set
            {
                _totalDistanceOfTrip = value;
                OnPropertyChanged(nameof(TotalDistanceOfTrip));
            }
        }

        public TimeSpan SelectedTimeSpan { get; set; }

        private string _totalDistanceOfTrip;

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Set by GetLocation from the route component only, so it holds a street name rather than
        /// a full address.
        /// </summary>
        public string CurrentLocationAddress { get; set; }
        public string OrderNumber { get; set; }

        /// <summary>
        /// Set by GetLocation from the street_number component; it raises no change notification.
        /// </summary>
        public string SenderStreetNum { get; set; }
        public string Distance { get; set; }

        string _orderCount;
        public string OrderCount
        {
            get { return _orderCount; }
            set
            {
                _orderCount = value;
                OnPropertyChanged(nameof(OrderCount));
            }
        }
        public string ServiceCharge
        {
            get { return _serviceCharge; }
            set
            {
                _serviceCharge = value;
                OnPropertyChanged(nameof(ServiceCharge));

            }
        }
        public Command LogOutCommand { get; set; }
        public Command SettingCommand { get; set; }
        public Command SupportCommand { get; set; }
        public Command HistoryCommand { get; set; }
        public Command WalletCommand { get; set; }
        public Command ScheduleCommand { get; set; }
        public Command QrCodeCommand { get; set; }
        public Command TransportRegCommand { get; set; }
        public Command ProfileCommand { get; set; }
        public Command AcceptCommand { get; set; }
        public Command RejectCommand { get; set; }
        public string DeviceToken { get; set; }
        public string ResumptionTime { get; set; }
        /// <summary>
        /// These are Google geocoding address component types, and GetLocation matches them against
        /// each component's Types list.
        /// </summary>
        public string Route = "route";
        public string StreetNumber = "street_number";
        private static int timerCount;

        private readonly IRiderRepository _riderRepository;
 
        public  string  AdministrativeAreaLevel2 = "administrative_area_level_2";

        /// <summary>
        /// Each injected dependency is required, and a null one throws ArgumentNullException. The
        /// push service is constructed here instead. Status starts as Offline, and Data runs last
        /// so the order fields are already populated when construction returns.
        /// </summary>
        public StartViewmodel(INavigationService navigation, IAuthService authService, IRiderRepository riderRepository, IOrderRealtimeRepository orderRealtimeRepository, IRiderRealtimeRepository riderRealtimeRepository, IGoogleMapsService googleMapsService,
            IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _riderRepository = riderRepository ?? throw new ArgumentNullException(nameof(riderRepository));
            _orderRealtimeRepository = orderRealtimeRepository ?? throw new ArgumentNullException(nameof(orderRealtimeRepository));
            _riderRealtimeRepository = riderRealtimeRepository ?? throw new ArgumentNullException(nameof(riderRealtimeRepository));
            _pushNotificationService = new PushNotificationService();
            _googleMapsService = googleMapsService ?? throw new ArgumentNullException(nameof(googleMapsService));


            Status = "Offline";
            UserLogo = App.RiderProfilePhoto;
            FullName = App.RiderFullName;
            _riderRealtimeData = new RiderRealtimeData();
            _nearestRidersList = new List<RiderRealtimeData>();

            LogOutCommand = new Command(Logout);
            SettingCommand = new Command(SettingCommandClicked);
            SupportCommand = new Command(SupportCommandClicked);
            HistoryCommand = new Command(HistoryCommandClicked);
            WalletCommand = new Command(WalletCommandClicked);
            ScheduleCommand = new Command(ScheduleCommandClicked);
            QrCodeCommand = new Command(QrCodeCommandClicked);
            TransportRegCommand = new Command(TransportRegCommandClicked);
            ProfileCommand = new Command(ProfileCommandClicked);
            AcceptCommand = new Command(AcceptCommandClicked);
            RejectCommand = new Command(RejectCommandClicked);
            count = null;
            Data();
        }



        /// <summary>
        /// Copies the pending order from static App properties. Every setter here except
        /// OrderNumber's raises PropertyChanged, so calling it again after App values change
        /// refreshes the bound fields.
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

        /// <summary>
        /// Sends only a Response of Reject to the sender's device token, and no order or rider
        /// state changes. Any failure, including the config file missing from the app package, is
        /// only written to the console.
        /// </summary>
        public async void RejectCommandClicked()
        {
            var token = App.SenderDeviceToken;
            var pushMessage = new Dictionary<string, string>();
            pushMessage.Add("Response", "Reject");
            try
            {
                var configFile = await FileSystem.OpenAppPackageFileAsync("obbeviafirebaseadminsdk.json");
               _pushNotificationService.Reject(token, pushMessage, configFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        /// <summary>
        /// The push send has its own catch, so a send failure still lets the order lookup and
        /// navigation run. Any other failure skips the remaining steps and is tracked. The finally
        /// block records an Order Accepted event whether or not those steps succeeded.
        /// </summary>
        public async void AcceptCommandClicked()
        {
            var token = App.SenderDeviceToken;
            // Dictionary.Add throws ArgumentException on a repeated key, so each key may appear
            // only once.
            var pushMessage = new Dictionary<string, string>();
            pushMessage.Add("Response", "Accept");
            pushMessage.Add("RiderName", App.RiderFullName);
            pushMessage.Add("RiderId", App.CurrentUserId);
            pushMessage.Add("RiderPhoneNumber", App.UserPhoneNumber);
            pushMessage.Add("RiderRating", App.RiderRating);
            pushMessage.Add("RiderTransportType", App.TransportType);
            pushMessage.Add("RiderTransportNumber", App.VehicleRegNumber);
            pushMessage.Add("RiderPicture", App.RiderImageFullPath);
            pushMessage.Add("RiderLocationLat", App.RiderLocationLat);
            pushMessage.Add("RiderLocationLng", App.RiderLocationLng);
            pushMessage.Add("TransportColor", App.TransportColor);


            try
            {

                var configFile = await FileSystem.OpenAppPackageFileAsync("obbeviafirebaseadminsdk.json");
                try
                {
                    _pushNotificationService.Accept(token, pushMessage, "Found You A Rider", "Your Rider is on his way!", configFile);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                // The temporary order carries only OrderNumber, taken from App.OrderNum, and is
                // passed with the id token to GetAllAsync. The result, as a list, replaces
                // App.TempOrderList.
                var tempOrder = new TemporaryOrder();
                tempOrder.OrderNumber = App.OrderNum;
                var tempOrderList = await _orderRealtimeRepository.GetAllAsync(tempOrder, App.IdToken);
                App.TempOrderList = tempOrderList.ToList();

                // UpdateTempOrderStatus is async void, so it cannot be awaited. Navigation starts
                // before the realtime update finishes, and any error in that update stays inside
                // that method.
                UpdateTempOrderStatus();

                await Navigation.NavigateTo<ScheduleDeliveryViewModel>();
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex, new Dictionary<string, string> { { "Method", "StartViewModels.LoadEntries()" } });
                
            }

            finally
            {
                AnalyticsService.TrackEvent(App.RiderFullName, new Dictionary<string, string>() { { "Orders", "Order Accepted" } });
                
            }
        }


        public async void SettingCommandClicked()
        {         
            await Navigation.NavigateTo<GeneralSettingsPageViewModel>();
        }

        /// <summary>
        /// Builds the dial string by dropping the first character of the local number and prefixing
        /// the country code; for example "0123" would become "+234123".
        /// </summary>
        public void SupportCommandClicked()
        {
            try {

                var countryCode = "+234";
                var mobile = "08000000000";
                var fullNumber = countryCode + mobile.Remove(0, 1);

                try
                {
                    // PhoneDialer.Open throws FeatureNotSupportedException on devices that cannot
                    // place calls. Each failure type is tracked under its own label, so the outer
                    // catch only sees errors from the tracking itself.
                    PhoneDialer.Open(fullNumber);
                }
                catch (ArgumentNullException anEx)
                {
                    AnalyticsService.TrackError(anEx, new Dictionary<string, string> { { "Method", "BusinessOwnerHomePageViewmodel.HelpOrSupport()" } });
                }
                catch (FeatureNotSupportedException ex)
                {
                    AnalyticsService.TrackError(ex, new Dictionary<string, string> { { "Method", " Phone Dialer is not supported on this device" } });
                }
                catch (Exception ex)
                {
                    AnalyticsService.TrackError(ex, new Dictionary<string, string> { { "Method", " Other Error has occurred" } });
                }
            }
            catch(Exception) { }
        }
        /// <summary>
        /// Any navigation failure here is caught and dropped without logging.
        /// </summary>
        private async void HistoryCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<ScheduledTripsHistoryViewModel>();
            }
            catch (Exception) { }
        }

        private async void WalletCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<WalletsViewModel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Opens the same schedule screen that AcceptCommandClicked reaches, but without loading
        /// orders or changing the rider's job state first.
        /// </summary>
        private async void ScheduleCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<ScheduleDeliveryViewModel>();
            }
            catch (Exception) { }
        }

        private async void QrCodeCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<ScanQrCodeViewModel>();
            }
            catch (Exception) { }
        }
        private async void TransportRegCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<TransportRegisterationViewmodel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public async void ProfileCommandClicked()
        {
            try
            {
                await Navigation.NavigateTo<RiderProfilePageViewModel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

    private async void GetCurrentRider()
        {
            await _riderRepository.FindByID(App.CurrentUserId);

        }
        /// <summary>
        /// Navigates to the login screen only when SignOut reports success; otherwise the rider
        /// stays on this screen with no message.
        /// </summary>
        public void Logout()
        {
            if (_authService.SignOut())
            {
                Navigation.NavigateTo<LoginPageViewModel>();
            }
        }

        public void NavigateToLookingForOrdersPage()
        {
            try
            {
                Navigation.NavigateTo<MainPageViewModel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Only switching on changes Status; switching off leaves Status as it was.
        /// </summary>
        public void OnToggled()
        {
            if (Toggled)
            {
                Status = "Online";
            }
        }

        /// <summary>
        /// Runs two independent steps: it reverse-geocodes the current coordinates to fill the
        /// address fields, then writes the rider's position as not on a job. If the first step
        /// fails, for example when fewer than two results come back, the error is only logged. The
        /// second step still runs with whatever App.AdministrativeLevel1 already held.
        /// </summary>
        public async Task GetLocation()
        {
            try
            {

                var googleLocation = await _googleMapsService.GetCurrentLga(Latitude, Longitude);

                // Only the second geocoding result is read. Components are checked in order, so if
                // several carry the same type, the last one wins.
                foreach (var address in googleLocation.Results[1].AddressComponent)
                {
                    if (address.Types.Contains(StreetNumber))
                    {
                        SenderStreetNum = address.LongName;

                    }
                    if (address.Types.Contains(Route))
                    {
                        CurrentLocationAddress = address.LongName;

                    }
                    if (address.Types.Contains(AdministrativeAreaLevel2))
                    {
                        // Stored in App as well, so this realtime record and the one
                        // UpdateTempOrderStatus writes both carry the area.
                        PickUPLGA = address.LongName;
                        App.AdministrativeLevel1 = address.LongName;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine($"Location Update exception is {ex}");
            }

            try
            {
                // Coordinates use the invariant culture, so 6.5 is sent as "6.5" even where the
                // device locale writes "6,5". A missing push token is sent as an empty string.
                var riderLocation = new RiderRealtimeData
                {
                    Id = App.CurrentUserId,
                    DeviceToken = CrossFirebasePushNotification.Current.Token ?? "",
                    Latitude = Latitude.ToString(CultureInfo.InvariantCulture),
                    Longitude = Longitude.ToString(CultureInfo.InvariantCulture),
                    AdministrativeLevel1 = App.AdministrativeLevel1,
                    OnAJob = false,
                    TransportType = App.TransportType
                };

                await _riderRealtimeRepository.UpdateAsync(riderLocation, App.IdToken);

            }
            catch (Exception ex)
            {
                Console.WriteLine($"Update Rider Info exception is {ex}");
            }
        }

        /// <summary>
        /// Writes the same rider record as GetLocation, but with OnAJob set to true. It uses the
        /// last Latitude and Longitude held on this object, and failures are only written to the
        /// console.
        /// </summary>
        private async void UpdateTempOrderStatus()
        {
            try
            {
                var riderLocation = new RiderRealtimeData
                {
                    Id = App.CurrentUserId,
                    DeviceToken = CrossFirebasePushNotification.Current.Token ?? "",
                    Latitude = Latitude.ToString(CultureInfo.InvariantCulture),
                    Longitude = Longitude.ToString(CultureInfo.InvariantCulture),
                    AdministrativeLevel1 = App.AdministrativeLevel1,
                    TransportType=App.TransportType,
                    OnAJob = true
                };

                await _riderRealtimeRepository.UpdateAsync(riderLocation, App.IdToken);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {

        }
        private void CheckAnotherLocation()
        {

        }
    }
}
