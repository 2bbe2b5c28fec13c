/*
 * Analytics event with no parameters; its type name alone identifies it to providers.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics {
	public class AdditionalAssetsSavedEventData : BaseEventData {
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object>{
			};
		}
	}
}
