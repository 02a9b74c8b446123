using Firebase.Analytics;
using JalleLix.GoogleFirebase;

/// <summary>
/// Sends game events to Firebase, starting the analytics on the first event.
/// </summary>
public static class AnalyticsAssistant
{
    public static void LogEvent(string category, string name, int value)
    {
        Init();
        FirebaseAnalytics.LogEvent(category, name, value);
    }

    public static void LogEvent(string category, string name, string value)
    {
        Init();
        FirebaseAnalytics.LogEvent(category, name, value);
    }

    private static void Init()
    {
        if (!DS_Analytics.IsInited)
            DS_Analytics.Init();
    }
}
