/*
 * Level-start event with the level index, complexity and whole seconds since startup as the
 * timestamp.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Gameplay;

namespace ElveTro.Analytics {
	public class StartLevelEventData : BaseEventData {
		public string levelIndex;

		public LevelComplexity complexity;
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object> {
				{"level_index", levelIndex},
				{"complexity", complexity},
				{"timestamp", (int)Time.time}
			};
		}
	}
}
