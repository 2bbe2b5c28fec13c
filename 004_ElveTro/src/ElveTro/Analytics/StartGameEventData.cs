/*
 * Game-start event; AnalyticsManager fills it in Start from the profile's complexity, language and
 * fullscreen settings and from Application.version, and a whole-seconds timestamp is added.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Gameplay;

namespace ElveTro.Analytics {
	public class StartGameEventData : BaseEventData {
		public string language;
		public string buildVersion;

		public bool fullscreenMode;

		public LevelComplexity complexity;
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object> {
				{"fullscreen_mode", fullscreenMode},
				{"build_version", buildVersion},
				{"language", language},
				{"complexity", complexity},

				{"timestamp", (int)Time.time}
			};
		}
	}
}
