/*
 * Exit event with a bucketed average frame rate and whole seconds since startup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Analytics {
	public class ExitGameEventData : BaseEventData {
		public override IDictionary<string, object> GetParameters() {
			// The average rate is frames over seconds since start: 3000 frames in 60 seconds gives
			// 50, which is reported as 40-50.
			return new Dictionary<string, object> {
				{"FPS-Range", GetRange(Time.frameCount / Time.time)},
				{"timestamp", (int)Time.time}
			};
		}

		/// <summary>
		/// Upper bounds are inclusive; a NaN rate fails every test and is reported as &gt;200.
		/// </summary>
		public static string GetRange(float fps) {
			if (fps <= 10) {
				return "0-10";
			}

			if (fps <= 20) {
				return "10-20";
			}

			if (fps <= 30) {
				return "20-30";
			}

			if (fps <= 40) {
				return "30-40";
			}

			if (fps <= 50) {
				return "40-50";
			}

			if (fps <= 60) {
				return "50-60";
			}

			if (fps <= 100) {
				return "60-100";
			}

			if (fps <= 200) {
				return "100-200";
			}

			return ">200";
		}
	}
}
