// Stand-in for the device side of Xamarin.Essentials 1.8.1, whose netstandard build throws on every
// device call. Same assembly name and version, same namespace, types and member signatures as the
// members the app calls, so the host and the tests load it in place of the package's assembly.
// A caller (a test or the host) sets the device's answers through the static settable members
// (Connectivity.NetworkAccess, Geolocation.Location, MediaPicker.Result and IsCaptureSupported,
// FilePicker.Result, Launcher.CanOpen) and reads what the app asked (Launcher.Opened, Map.Opened,
// PhoneDialer.Dialed, Flashlight.IsOn).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }

    // Values kept in memory for the life of the process.
    public static class Preferences
    {
        static readonly ConcurrentDictionary<string, object> Values = new ConcurrentDictionary<string, object>();

        public static void Set(string key, string value) => Set<string>(key, value);

        public static string Get(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? (string)value : defaultValue;

        // Setting null removes the key, as on the platforms.
        static void Set<T>(string key, T value)
        {
            if (value == null)
                Values.TryRemove(key, out _);
            else
                Values[key] = value;
        }
    }

    public enum NetworkAccess
    {
        None = 1,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    // Internet unless a caller sets otherwise; a change raises ConnectivityChanged.
    public static class Connectivity
    {
        static NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess
        {
            get => _networkAccess;
            set
            {
                if (_networkAccess == value)
                    return;
                _networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
            }
        }

        public static IEnumerable<ConnectionProfile> ConnectionProfiles => _networkAccess == NetworkAccess.None ? new ConnectionProfile[0] : new[] { ConnectionProfile.WiFi };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        const double EarthRadiusKm = 6371;
        const double KmPerMile = 1.609344;

        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units) =>
            CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);

        // Great-circle distance (haversine) on a sphere of the Earth's mean radius.
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(latitudeEnd - latitudeStart);
            var dLon = Radians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(latitudeStart)) * Math.Cos(Radians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}, Altitude: {Altitude}";
    }

    public enum GeolocationAccuracy
    {
        Medium = 3
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public TimeSpan Timeout { get; set; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    // The device is where a caller sets Location (null: no fix).
    public static class Geolocation
    {
        public static Location Location { get; set; }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Location);

        // A fix takes a moment on a device: it comes after the call has returned.
        public static async Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            await Task.Delay(100, cancelToken);
            return Location;
        }
    }

    public abstract class FileBase
    {
        internal FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }
        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    // The photo the user picks or takes is the file a caller sets (null: cancelled). A device
    // without a camera (IsCaptureSupported false, as a caller sets) can't take one.
    public static class MediaPicker
    {
        public static FileResult Result { get; set; }

        public static bool IsCaptureSupported { get; set; } = true;

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Result);

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            IsCaptureSupported ? Task.FromResult(Result) : Task.FromException<FileResult>(new FeatureNotSupportedException());
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Pdf = new FilePickerFileType("application/pdf");

        readonly string[] _types;

        FilePickerFileType(params string[] types) => _types = types;

        public IEnumerable<string> Value => _types;
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    // The file the user picks is the file a caller sets (null: cancelled).
    public static class FilePicker
    {
        public static FileResult Result { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null) => Task.FromResult(Result);
    }

    // The app's package files are the files in the app's own folder.
    public static class FileSystem
    {
        public static Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    public static class Launcher
    {
        // Whether the device has an app for a URI (true unless a caller sets otherwise).
        public static bool CanOpen { get; set; } = true;

        // Every URI the app opened, in order.
        public static List<string> Opened { get; } = new List<string>();

        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(CanOpen);

        public static Task OpenAsync(string uri)
        {
            Opened.Add(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    public enum NavigationMode
    {
        Driving = 3
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
        public string Name { get; set; }
    }

    public static class Map
    {
        // Every location the maps app was opened at, with its options, in order.
        public static List<(Location Location, MapLaunchOptions Options)> Opened { get; } = new List<(Location, MapLaunchOptions)>();

        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Opened.Add((location, options));
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        // Every number dialled, in order.
        public static List<string> Dialed { get; } = new List<string>();

        public static void Open(string number) => Dialed.Add(number);
    }

    public static class Flashlight
    {
        // Whether the app has the torch on.
        public static bool IsOn { get; private set; }

        public static Task TurnOnAsync()
        {
            IsOn = true;
            return Task.CompletedTask;
        }

        public static Task TurnOffAsync()
        {
            IsOn = false;
            return Task.CompletedTask;
        }
    }
}
