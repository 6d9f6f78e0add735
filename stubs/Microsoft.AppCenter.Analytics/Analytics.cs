// Stand-in for the Microsoft.AppCenter.Analytics package, which no registry here serves: a plain
// replacement for the analytics service that writes each event to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var values = properties?.Select(property => $"{property.Key}={property.Value}") ?? Enumerable.Empty<string>();
            Console.WriteLine($"Analytics event: {name} {string.Join(", ", values)}");
        }
    }
}
