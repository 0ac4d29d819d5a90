using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeRio.Services
{
    public interface IAnalyticsService
    {
        void TrackError(Exception exception, Dictionary<string, string> properties = null);

        void TrackEvent(string eventName, Dictionary<string, string> properties = null);

        /// <summary>
        /// Answers "No Internet" when the device has no internet access.
        /// </summary>
        Task<string> TrackInternetAvailability();
    }
}
