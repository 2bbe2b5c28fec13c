/*
 * Settings-change event; volumes are sent rounded to one decimal, e.g. 0.87 as 0.9, with whole
 * seconds since startup as the timestamp.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ElveTro.Analytics {
	public class ChangeSettingsEventData : BaseEventData {
		public float soundsVolume = 1.0f;
		public float musicVolume = 1.0f;

		public bool fullScreen = true;

		public bool hints = true;

		public bool systemCursor;

		public bool maxPerformance = true;

		public string language;
		/// <summary>
		/// Keys match the field names except max_performance, which carries maxPerformance.
		/// </summary>
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object>{
				{"soundsVolume", Math.Round(soundsVolume, 1)},
				{"musicVolume", Math.Round(musicVolume, 1)},

				{"fullScreen", fullScreen},

				{"hints", hints},
				{"systemCursor", systemCursor},

				{"language", language},

				{"max_performance", maxPerformance},
				{"timestamp", (int)Time.time}
			};
		}
	}
}
