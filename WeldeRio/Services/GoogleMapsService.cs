/*
 * Calls the Google Maps web APIs for place autocomplete, place details, reverse geocoding and
 * driving directions, and turns the JSON replies into model objects with Json.NET. Each method
 * builds a fresh HttpClient from CreateClient, sends one GET relative to the shared base address,
 * and disposes the client when done. The API key is a static field shared by every instance, so
 * Initialize has to run before any request, or the key parameter goes out empty. Apart from
 * GetDirection, network and parsing exceptions reach the caller. A non-success status or a blank
 * body gives null, or an empty GoogleDirection for the two direction methods.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WeldeRio.Helpers;
using Newtonsoft.Json;

namespace WeldeRio.Services
{
    public class GoogleMapsService : IGoogleMapsService
    {
        /// <summary>
        /// Set once through Initialize and appended as the key parameter of every request URL.
        /// </summary>
        private static string _googleMapsKey;
        /// <summary>
        /// The trailing slash matters: relative paths such as "api/place/..." are appended after
        /// "maps/". Without it, that last segment would be replaced. GOOGLE_MAPS_BASE_URL, when set,
        /// names another address.
        /// </summary>
        private static readonly string ApiBaseAddress = Environment.GetEnvironmentVariable("GOOGLE_MAPS_BASE_URL") ?? "https://maps.googleapis.com/maps/";

        /// <summary>
        /// Returns a new client on each call, and the caller disposes it in its using block. The
        /// Accept header is reset to JSON only, so each reply is requested as JSON.
        /// </summary>
        private HttpClient CreateClient()
        {
            var client = new HttpClient { BaseAddress = new Uri(ApiBaseAddress) };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        /// <summary>
        /// Static, so one call sets the key for all GoogleMapsService instances.
        /// </summary>
        public static void Initialize(string googleMapsApiKey)
        {
            _googleMapsKey = googleMapsApiKey;
        }

        /// <summary>
        /// Get Google Places
        /// </summary>
        public async Task<GooglePlaceAutoCompleteResult> GetPlaces(string text)
        {
            GooglePlaceAutoCompleteResult results = null;
            using (var httpClient = CreateClient())
            {
                // EscapeDataString keeps spaces and symbols such as '&' inside the input value
                // instead of splitting the query. A null text throws ArgumentNullException here,
                // before any request is sent.
                var httpResponse = await httpClient.GetAsync("api/place/autocomplete/json?input=" + Uri.EscapeDataString(text) + "&key=" + _googleMapsKey).ConfigureAwait(continueOnCapturedContext: false);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    // A body that is exactly ERROR is treated like an empty reply and leaves the
                    // result null.
                    if (!string.IsNullOrWhiteSpace(result) && result != "ERROR")
                    {
                        // Parsing runs on the thread pool. Because of ConfigureAwait(false), the
                        // method may resume off the UI thread, so callers that touch views must
                        // marshal back to it.
                        results = await Task.Run(() =>
                            JsonConvert.DeserializeObject<GooglePlaceAutoCompleteResult>(result)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            return results;
        }

        public async Task<GeocodeLocation> GetCurrentCountry(double lat, double lng)
        {
            GeocodeLocation result = null;
            using (var httpClient = CreateClient())
            {
                // Invariant formatting keeps '.' as the decimal mark. In a culture that writes
                // 6,45, latlng=6.45,3.39 would otherwise become 6,45,3,39, and the pair could no
                // longer be split. result_type=country limits the reply to country-level results.
                var httpResponse = await httpClient.GetAsync(FormattableString.Invariant($"api/geocode/json?latlng={lat},{lng}&result_type=country&key={_googleMapsKey}")).ConfigureAwait(continueOnCapturedContext: false);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (!string.IsNullOrWhiteSpace(jsonResult) && jsonResult != "ERROR")
                    {
                        result = await Task.Run(() => JsonConvert.DeserializeObject<GeocodeLocation>(jsonResult)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            return result;
        }

        public async Task<string> GetStateName(double lat, double lng)
        {
            string result = null;
            using (var httpClient = CreateClient())
            {
                // Same request as GetCurrentCountry, but filtered to first-level administrative
                // areas, and only a name string is returned instead of the whole geocode model.
                var httpResponse = await httpClient.GetAsync(FormattableString.Invariant($"api/geocode/json?latlng={lat},{lng}&result_type=administrative_area_level_1&key={_googleMapsKey}")).ConfigureAwait(continueOnCapturedContext: false);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (!string.IsNullOrWhiteSpace(jsonResult) && jsonResult != "ERROR")
                    {
                        var geocodeLocation = await Task.Run(() => JsonConvert.DeserializeObject<GeocodeLocation>(jsonResult)).ConfigureAwait(continueOnCapturedContext: false);
                        // No place there (an empty Results or AddressComponent list) gives null.
                        result = geocodeLocation?.Results?.FirstOrDefault()?.AddressComponent?.FirstOrDefault()?.LongName;
                    }
                }
            }
            return result;
        }

        public async Task<GeocodeLocation> GetCurrentLga(double lat, double lng)
        {
            GeocodeLocation result = null;
            using (var httpClient = CreateClient())
            {
                // There is no result_type filter here, so results of every type for the point end
                // up in the returned model.
                var httpResponse = await httpClient.GetAsync(FormattableString.Invariant($"api/geocode/json?latlng={lat},{lng}&key={_googleMapsKey}")).ConfigureAwait(continueOnCapturedContext: false);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (!string.IsNullOrWhiteSpace(jsonResult) && jsonResult != "ERROR")
                    {
                        result = await Task.Run(() => JsonConvert.DeserializeObject<GeocodeLocation>(jsonResult)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            return result;
        }

        public async Task<GooglePlacesDetail> GetPlaceDetails(string placeId)
        {
            GooglePlacesDetail result = null;
            using (var httpClient = CreateClient())
            {
                // A null placeId makes EscapeUriString throw before any request is sent.
                var httpResponse = await httpClient.GetAsync("api/place/details/json?placeid=" + 
                    Uri.EscapeUriString(placeId) + "&key=" + _googleMapsKey).
                    ConfigureAwait(continueOnCapturedContext: false);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (!string.IsNullOrWhiteSpace(jsonResult) && jsonResult != "ERROR")
                    {
                        result = await Task.Run(() =>
                            JsonConvert.DeserializeObject<GooglePlacesDetail>(jsonResult)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            return result;

        }

        public async Task<GoogleDirection> GetDirections(
            string originLatitude, string originLongitude, string destinationLatitude, string destinationLongitude, string wayPoints)
        {
            // Starts from an empty instance, so a failed status or a blank body returns an object
            // rather than null.
            var googleDirection = new GoogleDirection();
            using (var httpClient = CreateClient())
            {
                // Coordinates and waypoints are concatenated as given, so callers must pass them
                // already formatted with '.' decimals. The waypoints follow optimize:true|, which
                // lets the Directions API reorder them. For example, wayPoints "6.5,3.3|6.6,3.4"
                // gives waypoints=optimize:true|6.5,3.3|6.6,3.4.
                var httpResponse = await httpClient.GetAsync("api/directions/json?mode=driving&transit_routing_preference=less_driving" +
                    "&origin=" + originLatitude + "," + originLongitude + "&destination=" + destinationLatitude + "," + destinationLongitude +
                    "&waypoints=optimize:true|" + wayPoints +
                    "&key=" + _googleMapsKey).ConfigureAwait(continueOnCapturedContext: false);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);

                    if (!string.IsNullOrWhiteSpace(jsonResult))
                    {
                        googleDirection = await Task.Run(() =>
                            JsonConvert.DeserializeObject<GoogleDirection>(jsonResult)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            return googleDirection;
        }

        public async Task<GoogleDirection> GetDirection(
            string originLatitude, string originLongitude, string destinationLatitude, string destinationLongitude)
        {
            // Uses the same empty-default pattern as GetDirections, but the request carries no
            // waypoints.
            var googleDirection = new GoogleDirection();
            using (var httpClient = CreateClient())
            {
                // Any exception from the request or the parsing is written to the console and the
                // empty default is returned, so callers get no exception from those steps.
                try
                {
                    var httpResponse = await httpClient.GetAsync("api/directions/json?mode=driving&transit_routing_preference=less_driving" +
                    "&origin=" + originLatitude + "," + originLongitude + "&destination=" + destinationLatitude + "," + destinationLongitude +
                    "&key=" + _googleMapsKey).ConfigureAwait(continueOnCapturedContext: false);


                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var result = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                        if (!string.IsNullOrWhiteSpace(result) && result != "ERROR")
                        {
                            googleDirection = await Task.Run(() =>
                                JsonConvert.DeserializeObject<GoogleDirection>(result)).ConfigureAwait(continueOnCapturedContext: false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            return googleDirection;
        }
    }
}
