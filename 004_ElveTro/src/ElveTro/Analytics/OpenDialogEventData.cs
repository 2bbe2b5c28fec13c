/*
 * Event naming an opened dialog under the key dialog_name.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics {
	public class OpenDialogEventData : BaseEventData {
		public string dialogName;
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object>{
				{"dialog_name", dialogName}
			};
		}
	}
}
