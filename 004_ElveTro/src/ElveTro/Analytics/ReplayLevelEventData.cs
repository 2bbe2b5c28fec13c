/*
 * Replay event with level index, complexity, best stars and time, and play and completion counts.
 * Subclasses add no fields; their distinct type names give each level range its own event name.
 */
using System.Collections.Generic;
using ElveTro.Gameplay;

namespace ElveTro.Analytics
{
	public class ReplayLevelEventData : BaseEventData
	{
		public string levelIndex;

		public LevelComplexity complexity;

		public int bestStars;
		public int bestTime;

		public int playedCount;
		public int completeCount;

		public override IDictionary<string, object> GetParameters()
		{
			return new Dictionary<string, object>
			{
				{"level_index", levelIndex},

				{"complexity", complexity},

				{"best_stars", bestStars},
				{"best_time", bestTime},
				{"played_count", playedCount},
				{"complete_count", completeCount}
			};
		}
	}
}
