// Stand-in for Unity Analytics and the Google Analytics V3 plug-in: each event becomes a line in a list and in the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        // Sent events, oldest first; cleared by EngineHost.Reset.
        public static readonly List<string> Events = new List<string>();

        static Analytics() { EngineHost.OnReset += Events.Clear; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string line = customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            Events.Add(line);
            Debug.Log("Analytics: " + line);
            return AnalyticsResult.Ok;
        }
    }
}

public class GoogleAnalyticsV3
{
    public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    // Logged hits, oldest first; cleared by EngineHost.Reset.
    public static readonly List<string> Events = new List<string>();

    static GoogleAnalyticsV3() { EngineHost.OnReset += Events.Clear; }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        string line = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
        Events.Add(line);
        Debug.Log("GoogleAnalytics: " + line);
    }
}
