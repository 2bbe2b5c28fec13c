/*
 * Publisher event with a single true flag; AnalyticsManager sends it when LaunchGame.bfg exists.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics {
	public class BigFishEventData : BaseEventData {
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object>{
				{"isBigFish", true}
			};
		}
	}
}
