// Stand-in for Xamarin.Forms.GoogleMaps (a Google map view with pins, polylines and a camera).
// Nothing is drawn: Map keeps its Pins, Polylines and MapStyle, and the region (VisibleRegion) and
// camera (CameraPosition) it was last moved to, for a caller to read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other) => Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        public override bool Equals(object obj) => obj is Position other && Equals(other);
        public override int GetHashCode() => (Latitude, Longitude).GetHashCode();
        public static bool operator ==(Position left, Position right) => left.Equals(right);
        public static bool operator !=(Position left, Position right) => !left.Equals(right);
        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public sealed class MapSpan
    {
        const double MetersPerDegreeLatitude = 111320;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegreeLatitude;
            var longitudeDegrees = latitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6);
            return new MapSpan(center, latitudeDegrees, Math.Min(longitudeDegrees, 360));
        }
    }

    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom, double bearing = 0, double tilt = 0)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
            Tilt = tilt;
        }

        public Position Target { get; }
        public double Zoom { get; }
        public double Bearing { get; }
        public double Tilt { get; }
    }

    // Where a camera move goes: a camera position. XAML writes it as "lat, lng", "lat, lng, zoom"
    // or "lat, lng, zoom, bearing, tilt".
    [TypeConverter(typeof(CameraUpdateConverter))]
    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition cameraPosition) => CameraPosition = cameraPosition;

        public CameraPosition CameraPosition { get; }
    }

    [Xaml.TypeConversion(typeof(CameraUpdate))]
    public class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? "").Split(',').Select(p => double.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (parts.Length == 2)
                return CameraUpdateFactory.NewPosition(new Position(parts[0], parts[1]));
            if (parts.Length == 3)
                return CameraUpdateFactory.NewPositionZoom(new Position(parts[0], parts[1]), parts[2]);
            if (parts.Length == 5)
                return CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(parts[0], parts[1]), parts[2], parts[3], parts[4]));
            throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(CameraUpdate)}");
        }
    }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// The zoom becomes 0 here, but in the library a move to a position keeps the current zoom.
        /// A caller reading CameraPosition.Zoom after this sees 0, not the zoom the map had.
        /// </summary>
        public static CameraUpdate NewPosition(Position position) => new CameraUpdate(new CameraPosition(position, 0));
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate(new CameraPosition(position, zoom));
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(cameraPosition);
    }

    public enum PinType
    {
        Place
    }

    public enum BitmapDescriptorType
    {
        Bundle,
        View
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(BitmapDescriptorType type, string bundleName = null, View view = null)
        {
            Type = type;
            BundleName = bundleName;
            View = view;
        }

        public BitmapDescriptorType Type { get; }
        public string BundleName { get; }
        public View View { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor(BitmapDescriptorType.Bundle, bundleName);
        public static BitmapDescriptor FromView(View view) => new BitmapDescriptor(BitmapDescriptorType.View, view: view);
    }

    /// <summary>
    /// This is a plain class here, but the library's Pin is bindable. Changing a property of a pin
    /// already in Pins notifies nothing.
    /// </summary>
    public class Pin
    {
        public PinType Type { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public float Rotation { get; set; }
        public object Tag { get; set; }
        public BitmapDescriptor Icon { get; set; }
    }

    public class Polyline
    {
        public Color StrokeColor { get; set; } = Color.Blue;
        public float StrokeWidth { get; set; } = 1f;
        public IList<Position> Positions { get; } = new List<Position>();
    }

    public sealed class MapStyle
    {
        MapStyle(string jsonStyle) => JsonStyle = jsonStyle;

        public string JsonStyle { get; }

        public static MapStyle FromJson(string jsonStyle) => new MapStyle(jsonStyle);
    }

    public class Map : View
    {
        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty MapStyleProperty = BindableProperty.Create(nameof(MapStyle), typeof(MapStyle), typeof(Map), null);
        /// <summary>
        /// Only the first value reaches CameraPosition. Once any camera is set, including one from
        /// MoveCamera, a later InitialCameraUpdate leaves it as it is.
        /// </summary>
        public static readonly BindableProperty InitialCameraUpdateProperty = BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).CameraPosition = ((Map)bindable).CameraPosition ?? ((CameraUpdate)newValue)?.CameraPosition);

        public bool HasZoomEnabled
        {
            get => (bool)GetValue(HasZoomEnabledProperty);
            set => SetValue(HasZoomEnabledProperty, value);
        }

        public MapStyle MapStyle
        {
            get => (MapStyle)GetValue(MapStyleProperty);
            set => SetValue(MapStyleProperty, value);
        }

        public CameraUpdate InitialCameraUpdate
        {
            get => (CameraUpdate)GetValue(InitialCameraUpdateProperty);
            set => SetValue(InitialCameraUpdateProperty, value);
        }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        // The region the map was last moved to.
        public MapSpan VisibleRegion { get; private set; }

        // The camera the map was last moved to (the initial camera until a move).
        public CameraPosition CameraPosition { get; private set; }

        /// <summary>
        /// Animate is ignored and the region is set at once. In the library, VisibleRegion follows
        /// the native map after it moves and the camera changes too, while here CameraPosition
        /// stays as it was.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
        }

        /// <summary>
        /// Completes at once and changes only CameraPosition; VisibleRegion keeps the last region
        /// from MoveToRegion.
        /// </summary>
        public Task MoveCamera(CameraUpdate cameraUpdate)
        {
            CameraPosition = (cameraUpdate ?? throw new ArgumentNullException(nameof(cameraUpdate))).CameraPosition;
            return Task.CompletedTask;
        }
    }
}
