/*
 * Newtonsoft fills these types from the maps service's JSON through their JsonProperty names. Any
 * field missing from an answer stays null, so Results, Routes or a nested list can be null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WeldeRio.Helpers
{
    /// <summary>
    /// The parts of the maps web service's JSON answers that the app reads, under the service's
    /// own field names.
    /// </summary>
    public class GeocodeLocation
    {
        [JsonProperty("results")]
        public List<GeocodeResult> Results { get; set; }
    }

    public class GeocodeResult
    {
        [JsonProperty("address_components")]
        public List<AddressComponent> AddressComponent { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }

        /// <summary>
        /// Tags for the kind of address part this is, such as a locality.
        /// </summary>
        [JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class GoogleDirection
    {
        [JsonProperty("routes")]
        public List<Route> Routes { get; set; }
    }

    public class Route
    {
        /// <summary>
        /// The route's whole path as one encoded string; PolylineHelper.Decode turns Points into
        /// positions.
        /// </summary>
        [JsonProperty("overview_polyline")]
        public OverviewPolyline OverviewPolyline { get; set; }
    }

    public class OverviewPolyline
    {
        [JsonProperty("points")]
        public string Points { get; set; }
    }

    public class GooglePlaceAutoCompleteResult
    {
    }

    public class GooglePlacesDetail
    {
    }
}
