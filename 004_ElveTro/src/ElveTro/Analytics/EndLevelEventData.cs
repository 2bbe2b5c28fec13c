/*
 * End-of-level summary packed into six keys, several of them joined strings, sent by
 * AnalyticsManager on a win or a loss.
 */
using System.Collections.Generic;
using ElveTro.Gameplay;

namespace ElveTro.Analytics {
	public class EndLevelEventData : BaseEventData {
		public int falseClickCount;
		public float time;
		public int magicCount;
		public float maxDowntime;
		public string levelIndex;

		public int gameStars;

		public bool isSkipedDialogues;
		public bool isSkipedTraining;

		public bool isWin;

		public override IDictionary<string, object> GetParameters() {
			// Example: a 3-star win reads WinStars3, and 4 false clicks with 7.5 downtime read
			// 4;7.5.
			return new Dictionary<string, object> {
				{"level_index", levelIndex},
				{"time", (int)time},
				{"level_result", (isWin ? "Win" : "Lose") + "Stars" + gameStars},
				{"magicCount", magicCount},
				{"ccount_false_dtime", falseClickCount + ";" + maxDowntime},
				{"skip_d_t", (isSkipedDialogues ? "Yes" : "No") + ";" + (isSkipedTraining ? "Yes" : "No")}
			};
		}
	}
}
