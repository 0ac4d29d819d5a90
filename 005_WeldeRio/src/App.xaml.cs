using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxteNex.RealtimeDataModel;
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
        public static string UserName;
        public static string UserPhoneNumber;
        public static string TransportType;
        public static string TransportColor;
        public static string VehicleRegNumber;
        public static string AdministrativeLevel1;
        public static string DeviceToken;
        public static string IdToken;
        public static string Id;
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
        public static List<TemporaryOrder> TempOrderList;
        public static ObservableCollection<TemporaryOrder> PlacedOrder = new ObservableCollection<TemporaryOrder>();
        public static Position SenderPosition;
        public static bool IsInForeground;
    }
}
