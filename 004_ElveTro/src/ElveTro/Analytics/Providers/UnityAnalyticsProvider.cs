/*
 * Sends events to Unity Analytics named by type name minus Data, so EndLevelEventData becomes
 * EndLevelEvent.
 */
using UnityEngine.Analytics;

namespace ElveTro.Analytics.Providers {
	public class UnityAnalyticsProvider : IAnalyticsEventsProvider {
		public void SendEvent(BaseEventData data) {
			UnityEngine.Analytics.Analytics.CustomEvent(data.GetType().Name.Replace("Data", ""), data.GetParameters());
		}
	}
}
