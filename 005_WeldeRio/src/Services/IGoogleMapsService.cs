using System.Threading.Tasks;
using WeldeRio.Helpers;

namespace WeldeRio.Services
{
    public interface IGoogleMapsService
    {
        Task<GooglePlaceAutoCompleteResult> GetPlaces(string text);

        Task<GeocodeLocation> GetCurrentCountry(double lat, double lng);

        Task<string> GetStateName(double lat, double lng);

        Task<GeocodeLocation> GetCurrentLga(double lat, double lng);

        Task<GooglePlacesDetail> GetPlaceDetails(string placeId);

        Task<GoogleDirection> GetDirections(string originLatitude, string originLongitude, string destinationLatitude, string destinationLongitude, string wayPoints);

        Task<GoogleDirection> GetDirection(string originLatitude, string originLongitude, string destinationLatitude, string destinationLongitude);
    }
}
