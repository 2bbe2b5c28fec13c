/*
 * Reports a frame rate; its type name has no Data, so Unity receives it unchanged.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics.Data.Events
{
	public class MaxPerformanceEvent : BaseEventData
	{
		public int fps;

		public override IDictionary<string, object> GetParameters()
		{
			return new Dictionary<string, object>
			{
				{"Max Performance with FPS", fps}
			};
		}
	}
}
