/*
 * Sends an analytics event as one Google Analytics event per parameter. Each one carries the
 * parameter name, its string form as label and a numeric value.
 */
using ElveTro.Analytics;
using ElveTro.Analytics.Providers;

public class GoogleAnalyticsProvider : IAnalyticsEventsProvider
{
    public void SendEvent(BaseEventData data)
    {
        // StartLevelEventData becomes "StartLevelEvent"; every "Data" in the type name is removed.
        var eventName = data.GetType().Name.Replace("Data", "");

        foreach (var pair in data.GetParameters())
        {
            // Ints pass through, bools give 1 or 0, floats truncate (2.9 gives 2) and any other
            // type gives 0.
            long value = 0;

            if (pair.Value is int)
            {
                value = (int) pair.Value;
            }
            else if (pair.Value is bool)
            {
                value = (bool) pair.Value ? 1 : 0;
            }
            else if (pair.Value is float)
            {
                value = (int) ((float) pair.Value);
            }
            
            GoogleAnalyticsV3.instance.LogEvent(eventName, pair.Key, System.Convert.ToString(pair.Value), value);
        }
    }
}
