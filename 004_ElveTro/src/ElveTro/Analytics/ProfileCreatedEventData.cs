/*
 * Event carrying a count of profiles, sent under the key profile_count.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics {
	public class ProfileCreatedEventData : BaseEventData {
		public int profileCount;
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object>{
				{"profile_count", profileCount}
			};
		}
	}
}
