/*
 * Base for analytics events; each subclass builds the parameter dictionary that providers send.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics {
	public abstract class BaseEventData {
		public abstract IDictionary<string, object> GetParameters();
	}
}
