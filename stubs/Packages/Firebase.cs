// Stand-in for Firebase Analytics: keeps and prints the events it is given.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
    /// <summary>
    /// Logged events are only kept in memory and printed, even while collection is off, whereas
    /// Firebase sends them to its servers.
    /// </summary>
    public static class FirebaseAnalytics
    {
        static readonly List<string> events = new List<string>();
        public static bool CollectionEnabled { get; private set; }
        /// <summary>Host side: what was logged, as "name parameter=value".</summary>
        public static IReadOnlyList<string> Logged => events;

        public static void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;
        public static void LogEvent(string name, string parameterName, long parameterValue) => Keep(name, parameterName, parameterValue);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Keep(name, parameterName, parameterValue);

        static void Keep(string name, string parameter, object value)
        {
            string e = name + " " + parameter + "=" + value;
            events.Add(e);
            Console.WriteLine("Analytics: " + e);
        }

        internal static void Reset() { events.Clear(); CollectionEnabled = false; }
    }
}
