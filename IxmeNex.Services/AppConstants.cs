namespace IxmeNex.Services
{
   /// <summary>
   /// Holds placeholder keys, client ids and endpoint addresses that the services read at runtime.
   /// The const fields are copied into callers when they compile, so changing them means rebuilding
   /// every caller.
   /// </summary>
   public class AppConstants
    {
        /// <summary>
        /// Each "YOUR-..." value has to be replaced with a real key before the matching service can
        /// authenticate.
        /// </summary>
        public const string GoogleMapsApiKey = "YOUR-GOOGLE-MAPS-API-KEY";
        public const string FlutterwaveSecretKey = "YOUR-FLUTTERWAVE-SECRET-KEY";
        public const string FlutterwavePublicKey = "YOUR-FLUTTERWAVE-PUBLIC-KEY";
        public const string PaystackSecretKey = "YOUR-PAYSTACK-SECRET-KEY";
        public const string PaystackPublicKey = "YOUR-PAYSTACK-PUBLIC-KEY";
         /// <summary>
         /// Static fields, unlike the consts above, can be reassigned at runtime and are read when
         /// used.
         /// </summary>
         public static string AppName = "OAuthNativeFlow";

        //Google Apis
        //Replace with your respective Client Id for each area
        public static string iOSClientId = "YOUR-iOS-CLIENTID";
        /// <summary>
        /// Each platform needs its own client id, and its redirect address below has to match it.
        /// </summary>
        public static string AndroidClientId = "YOUR-ANDROID-CLIENTID";
        //Authentication Scope
        public static string Scope = "https://www.googleapis.com/auth/userinfo.email https://www.googleapis.com/auth/userinfo.profile";

        /// <summary>
        /// These OAuth endpoints are used together with Scope for the Google sign-in flow.
        /// </summary>
        public static string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public static string UserInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";

        //Replace with your respecitve reverse Client Ids for each iOS/Android
        public static string iOSRedirectUrl = "YOUR-IOS-REVERSED-CLIENTID:/oauth2redirect";
        /// <summary>
        /// The scheme before ":/oauth2redirect" has to be registered with the app so the system
        /// returns the sign-in result to it.
        /// </summary>
        public static string AndroidRedirectUrl = "YOUR-ANDROID-REVERSED-CLIENTID:/oauth2redirect";


        //For Facebook Auth...
        //Replace with your client id for facebook
        public static string FacebookClientId = "YOUR-FACEBOOK-CLIENTID";
        //Use this scope to fetch email, etc...
        public static string FacebookScope = "public_profile,email,user_photos";
        //Leave these default
        public static string FacebookAuthorizeUrl = "https://www.facebook.com/dialog/oauth/";
        /// <summary>
        /// This has to match a redirect address registered for FacebookClientId.
        /// </summary>
        public static string FacebookRedirectUrl = "https://sample-app.example/__/auth/handler";
        /// <summary>
        /// "{accessToken}" is a placeholder, so a caller has to substitute the token before
        /// requesting this address.
        /// </summary>
        public static string FacebookUserInfoUrl = "https://graph.facebook.com/me?fields=email,first_name,last_name&picture=link,id&access_token={accessToken}";

    }
}
