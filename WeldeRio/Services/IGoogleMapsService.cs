/*
 * Declares lookups by coordinates: a GeocodeLocation for one point, and a GoogleDirection between
 * two points given as strings.
 */
using System.Threading.Tasks;
using WeldeRio.Helpers;

namespace WeldeRio.Services
{
    public interface IGoogleMapsService
    {
        Task<GeocodeLocation> GetCurrentLga(double lat, double lng);

        Task<GoogleDirection> GetDirection(string originLatitude, string originLongitude, string destinationLatitude, string destinationLongitude);
    }
}
