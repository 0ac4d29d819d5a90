// Stands in for the phone platform (the Android head, which can't be built here): Xamarin.Forms'
// platform services, so pages can be created and timers and animations run off-device, and the
// platform implementations registered with DependencyService.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxmeNex.Services;
using Plugin.FirebasePushNotification;
using WeldeRio.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WeldeRio.Host
{
    public static class Platform
    {
        private static readonly object InitLock = new object();
        private static bool _initialized;

        public static AuthService Auth { get; } = new AuthService();

        public static SettingsService Settings { get; } = new SettingsService();

        public static LocationConsent LocationConsent { get; } = new LocationConsent();

        /// <summary>
        /// This device's push token, made when the host starts.
        /// </summary>
        public static string PushToken { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The URIs the app asked the platform to open.
        /// </summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>
        /// What DisplayAlert answers (true: its accept button) and what DisplayActionSheet answers
        /// (null: its cancel button), as a person would tap.
        /// </summary>
        public static bool AlertAnswer { get; set; }

        public static string ActionSheetAnswer { get; set; }

        /// <summary>
        /// The alerts and action sheets the app showed, in order.
        /// </summary>
        public static List<object> Shown { get; } = new List<object>();

        /// <summary>
        /// Does what the phone does when it opens the app: the platform first, then a new App that
        /// gets the device's push token, started. Tests start the app the same way.
        /// </summary>
        public static App Start()
        {
            Init();
            var app = new App();
            // The platform's push registration gives the client this device's token.
            CrossFirebasePushNotification.Current.RaiseTokenRefresh(PushToken);
            app.SendStart();
            // The platform shows the main page, then each page pushed on it or uncovered by a pop.
            var navigation = (NavigationPage)app.MainPage;
            var shown = navigation.CurrentPage;
            navigation.SendAppearing();
            void Show(object sender, NavigationEventArgs e)
            {
                shown.SendDisappearing();
                shown = navigation.CurrentPage;
                shown.SendAppearing();
            }

            navigation.Pushed += Show;
            navigation.Popped += Show;
            navigation.PoppedToRoot += Show;
            // The platform renders each page it shows, so what a page asks of it (an alert, an
            // action sheet) reaches it instead of waiting for a renderer.
            navigation.IsPlatformEnabled = true;
            navigation.CurrentPage.IsPlatformEnabled = true;
            navigation.Pushed += (sender, e) => e.Page.IsPlatformEnabled = true;
            return app;
        }

        /// <summary>
        /// The page on top of the app's navigation.
        /// </summary>
        public static Page TopPage => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Sets Xamarin.Forms' platform services and registers the platform implementations. Safe
        /// to call more than once.
        /// </summary>
        public static void Init()
        {
            lock (InitLock)
            {
                if (_initialized)
                {
                    return;
                }

                Device.PlatformServices = new HostPlatformServices();
                DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();
                DependencyService.RegisterSingleton<IAuthService>(Auth);
                DependencyService.RegisterSingleton<ISettingsService>(Settings);
                DependencyService.RegisterSingleton<ILocationConsent>(LocationConsent);
                MessagingCenter.Subscribe<Page, AlertArguments>(Shown, Page.AlertSignalName, (page, alert) =>
                {
                    lock (Shown) Shown.Add(alert);
                    alert.SetResult(AlertAnswer);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Shown, Page.ActionSheetSignalName, (page, sheet) =>
                {
                    lock (Shown) Shown.Add(sheet);
                    sheet.SetResult(ActionSheetAnswer ?? sheet.Cancel);
                });
                _initialized = true;
            }
        }
    }

    internal class HostPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        // The calling thread is the main thread.
        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }

                return text.ToString();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Body: return 16;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
            => throw new NotSupportedException("The host keeps no application store.");

        public void OpenUriAction(Uri uri)
        {
            lock (Platform.OpenedUris)
            {
                Platform.OpenedUris.Add(uri);
            }
        }

        /// <summary>
        /// Calls back every interval on a pool thread until the callback returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var running = 0;
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref running, 1) == 1)
                {
                    return;
                }

                var again = false;
                try
                {
                    again = callback();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                if (!again)
                {
                    timer.Dispose();
                    return;
                }

                Interlocked.Exchange(ref running, 0);
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(interval, interval);
        }

        public void QuitApplication()
        {
        }

        // Nothing is measured off-device: every native view asks for no room.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(0, 0));
    }

    /// <summary>
    /// Drives Xamarin.Forms animations at about 60 frames a second.
    /// </summary>
    internal class HostTicker : Ticker
    {
        private Timer _timer;
        private int _sending;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref _sending, 1) == 1)
                {
                    return;
                }

                try
                {
                    SendSignals();
                }
                finally
                {
                    Interlocked.Exchange(ref _sending, 0);
                }
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    internal class HostSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
