/*
 * Idle threshold, in game-timer units, for counting a long downtime.
 */
namespace ElveTro.Analytics {
	public class LevelAnalyticsDataConsts {
		public const int DOWNTIME_CONST = 5;
	}
}
