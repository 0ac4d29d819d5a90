/*
 * Starts the app, holds the values its pages share as static fields, and turns push notifications
 * into navigation. The constructor maps each view model to its page, opens a NavigationPage on
 * LoginPage and hands that page's navigation to the navigation service. The notification handler
 * later uses that service to open the Start page for an order offer. Two handlers on the push
 * plugin keep DeviceToken current and copy an offer's data into the static order fields before
 * navigating. The lifecycle overrides keep IsInForeground in step with the app's state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxmeNex.Services;
using IxteNex.RealtimeDataModel;
using Plugin.FirebasePushNotification;
using WeldeRio.Services;
using WeldeRio.ViewModel;
using WeldeRio.ViewModel.Base;
using WeldeRio.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace WeldeRio
{
    public partial class App : Application
    {
        // Values the pages and view models share while the app runs.
        public static string CurrentUserId;
        public static string CurrentUserType;
        public static string EmptyLogo;
        public static string BrandName;
        public static string BusinessRegName;
        public static string BOwnerEmail;
        public static string BusinessOwnerId;
        public static string RiderFullName;
        public static string UserEmail;
        public static string UserPhoneNumber;
        public static string TransportType;
        public static string TransportColor;
        public static string VehicleRegNumber;
        public static string AdministrativeLevel1;
        /// <summary>
        /// Set by the token-refresh handler in the constructor; it stays null until the plugin
        /// raises that event.
        /// </summary>
        public static string DeviceToken;
        public static string IdToken;
        public static string Id;
        /// <summary>
        /// This field and the eight after it are filled only by the notification handler below, as
        /// text taken straight from the notification's data.
        /// </summary>
        public static string SenderDeviceToken;
        public static string OrderNum;
        public static string OrderCount;
        public static string PickupStreet;
        public static string SenderName;
        public static string ServicesCharge;
        public static string TotalDurationOfJourney;
        public static string TotalDistanceOfJourney;
        public static string PushNotificationMessage;
        public static string RiderRating;
        public static string RiderImageFullPath;
        public static string RiderLocationLat;
        public static string RiderLocationLng;
        public static string RiderPhotoFullPath;
        public static string RiderLicenseFrontFullPath;
        public static string RiderLicenseBackFullPath;
        public static string RiderCarImageFullPath;
        public static string LogoFilePath;
        public static string CertFilePath;
        public static string VerifyEmailOtp;
        public static string ResetPasswordOtp;
        public static string VerifyPhoneNumUpdate;
        public static ImageSource UserLogo;
        public static ImageSource RiderProfilePhoto;
        /// <summary>
        /// Null until some code assigns it.
        /// </summary>
        public static List<TemporaryOrder> TempOrderList;
        /// <summary>
        /// Created at start so bound views can observe it at once; adding or removing items
        /// notifies them.
        /// </summary>
        public static ObservableCollection<TemporaryOrder> PlacedOrder = new ObservableCollection<TemporaryOrder>();
        public static Position SenderPosition;
        /// <summary>
        /// False until OnStart runs.
        /// </summary>
        public static bool IsInForeground;

        /// <summary>
        /// Created by the platform. The app opens on LoginPage; every page reached through
        /// NavigationService is mapped here from its view model.
        /// </summary>
        public App()
        {
            // Loads App.xaml first, so its resources exist before the pages below are built.
            InitializeComponent();

            var navigationService = ViewModelLocator.Resolve<INavigationService>();
            navigationService.RegisterViewMapping(typeof(LoginPageViewModel), typeof(LoginPage));
            navigationService.RegisterViewMapping(typeof(LoginEmailPageViewModel), typeof(LoginEmailPage));
            navigationService.RegisterViewMapping(typeof(SignUpEmailViewModel), typeof(SignUpEmail));
            navigationService.RegisterViewMapping(typeof(ResetPasswordViewModel), typeof(ResetPasswordPage));
            navigationService.RegisterViewMapping(typeof(InformationPageViewModel), typeof(InformationPage));
            navigationService.RegisterViewMapping(typeof(BusinessOwnerHomePageViewmodel), typeof(BusinessOwnerHomePage));
            navigationService.RegisterViewMapping(typeof(RegisterRidersViewModel), typeof(RegisterRiders));
            navigationService.RegisterViewMapping(typeof(ProfilePageViewModel), typeof(ProfilePage));
            navigationService.RegisterViewMapping(typeof(EarningsViewModel), typeof(EarningsPage));
            navigationService.RegisterViewMapping(typeof(ListOfRidersViewmodel), typeof(ListOfRiders));
            navigationService.RegisterViewMapping(typeof(StartViewmodel), typeof(Start));
            navigationService.RegisterViewMapping(typeof(GeneralSettingsPageViewModel), typeof(GeneralSettingsPage));
            navigationService.RegisterViewMapping(typeof(ScheduledTripsHistoryViewModel), typeof(ScheduledTripsHistory));
            navigationService.RegisterViewMapping(typeof(WalletsViewModel), typeof(Wallets));
            navigationService.RegisterViewMapping(typeof(ScheduleDeliveryViewModel), typeof(ScheduledDelivery));
            navigationService.RegisterViewMapping(typeof(ScanQrCodeViewModel), typeof(ScanQrCode));
            navigationService.RegisterViewMapping(typeof(TransportRegisterationViewmodel), typeof(TransportRegistration));
            navigationService.RegisterViewMapping(typeof(RiderProfilePageViewModel), typeof(RiderProfilePage));
            navigationService.RegisterViewMapping(typeof(MainPageViewModel), typeof(MainPage));

            // The navigation service pushes onto this page's stack, so XFNavigation can only be
            // taken from it after MainPage is set.
            MainPage = new NavigationPage(new LoginPage());
            navigationService.XFNavigation = MainPage.Navigation;

            GoogleMapsService.Initialize(AppConstants.GoogleMapsApiKey);

            // Keeps the latest token the plugin reports; each refresh replaces the previous one.
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) => DeviceToken = p.Token;
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                // Runs for every notification, whether or not it is an offer, so a message without
                // "Response" sets this field to null.
                PushNotificationMessage = Value(p.Data, "Response");
                // An order offer: its keys are TemporaryOrder's JSON names where one fits. Only the
                // running app shows it, where a process has made more than one.
                if (!p.Data.ContainsKey("order_number") || Current != this)
                {
                    return;
                }

                // Each offer overwrites all eight fields, so a field missing from this offer
                // becomes null rather than keeping the last offer's value.
                OrderNum = Value(p.Data, "order_number");
                PickupStreet = Value(p.Data, "sender_street");
                SenderName = Value(p.Data, "sender_name");
                ServicesCharge = Value(p.Data, "service_charge");
                TotalDurationOfJourney = Value(p.Data, "duration");
                TotalDistanceOfJourney = Value(p.Data, "distance");
                SenderDeviceToken = Value(p.Data, "device_token");
                OrderCount = Value(p.Data, "order_count");
                // The plugin may raise this event off the UI thread, and page navigation has to
                // run on the main thread.
                Device.BeginInvokeOnMainThread(async () => await navigationService.NavigateTo<StartViewmodel>());
            };
        }

        /// <summary>
        /// A missing key and a null value both give null; any other value gives its ToString text,
        /// so the number 3 gives "3".
        /// </summary>
        private static string Value(IDictionary<string, object> data, string key)
            => data.TryGetValue(key, out var value) ? value?.ToString() : null;

        /// <summary>
        /// OnStart and OnResume mark the app as visible and OnSleep marks it hidden; nothing else
        /// here changes IsInForeground.
        /// </summary>
        protected override void OnStart() => IsInForeground = true;

        protected override void OnResume() => IsInForeground = true;

        protected override void OnSleep() => IsInForeground = false;
    }
}
