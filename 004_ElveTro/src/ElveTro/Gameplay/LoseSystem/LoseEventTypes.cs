/*
 * Lose event code 0x3001; AnalyticsManager reports a zero-star loss when it fires.
 */
namespace ElveTro.Gameplay.LoseSystem
{
	public static class LoseEventTypes
	{
		public const int Lose = 0x3001;
	}
}
