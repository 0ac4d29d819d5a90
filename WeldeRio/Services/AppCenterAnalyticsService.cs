/*
 * Implements the app's analytics service over App Center, and also checks network access, logging
 * the result as an event named after the answer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;

namespace WeldeRio.Services
{
    /// <summary>
    /// Events go to App Center's analytics and errors to its crash reports.
    /// </summary>
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public void TrackError(Exception exception, Dictionary<string, string> properties = null)
        {
            Crashes.TrackError(exception, properties);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties = null)
        {
            Analytics.TrackEvent(eventName, properties);
        }

        public Task<string> TrackInternetAvailability()
        {
            var access = Connectivity.NetworkAccess;
            // Only NetworkAccess.Internet counts as online: Local, ConstrainedInternet, None and
            // Unknown all answer "No Internet", and the exact value goes in the event's
            // NetworkAccess property.
            var answer = access == NetworkAccess.Internet ? "Internet" : "No Internet";
            TrackEvent(answer, new Dictionary<string, string> { { "NetworkAccess", access.ToString() } });
            // The check is synchronous, so the task is returned already completed.
            return Task.FromResult(answer);
        }
    }
}
