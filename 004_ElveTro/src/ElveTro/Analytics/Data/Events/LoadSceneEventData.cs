/*
 * Scene-load event sending the scene name under the key Scene Name.
 */
using System.Collections.Generic;

namespace ElveTro.Analytics.Data.Events
{
	public class LoadSceneEventData : BaseEventData
	{
		public string name;
		public override IDictionary<string, object> GetParameters()
		{
			return new Dictionary<string, object>
			{
				{"Scene Name", name}
			};
		}
	}
}
