/*
 * Destination for analytics events; AnalyticsManager passes every event to each provider.
 */
namespace ElveTro.Analytics.Providers {
	public interface IAnalyticsEventsProvider {
		void SendEvent(BaseEventData data);
	}
}
