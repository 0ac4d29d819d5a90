// Stand-in for Plugin.Geolocator (whether the device has GPS and whether it is switched on).
// Both are what a caller sets: CrossGeolocator.IsSupported and
// CrossGeolocator.Current.IsGeolocationAvailable, true unless set otherwise.
namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static bool IsSupported { get; set; } = true;

        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public bool IsGeolocationAvailable { get; set; } = true;
    }
}
