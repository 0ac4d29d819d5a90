// Stands in for App Center analytics (Microsoft.AppCenter is not served here): events and errors
// are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace WeldeRio.Services
{
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public void TrackError(Exception exception, Dictionary<string, string> properties = null)
        {
            Console.WriteLine("Error: " + exception + Describe(properties));
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties = null)
        {
            Console.WriteLine("Event: " + eventName + Describe(properties));
        }

        public Task<string> TrackInternetAvailability()
        {
            var access = Connectivity.NetworkAccess;
            var answer = access == NetworkAccess.Internet ? "Internet" : "No Internet";
            TrackEvent(answer, new Dictionary<string, string> { { "NetworkAccess", access.ToString() } });
            return Task.FromResult(answer);
        }

        private static string Describe(Dictionary<string, string> properties)
            => properties == null || properties.Count == 0
                ? string.Empty
                : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
    }
}
