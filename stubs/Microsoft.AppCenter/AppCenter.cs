// Stand-in for App Center's SDK (Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes, which
// no registry here serves): the events and errors the app tracks are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => Console.WriteLine("Event: " + name + Crashes.Crashes.Describe(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => Console.WriteLine("Error: " + exception + Describe(properties));

        internal static string Describe(IDictionary<string, string> properties)
            => properties == null || properties.Count == 0
                ? string.Empty
                : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
    }
}
