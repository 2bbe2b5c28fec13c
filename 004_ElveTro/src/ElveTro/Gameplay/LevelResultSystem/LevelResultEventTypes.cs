/*
 * Level result code; AnalyticsManager expects a LevelResult payload with it.
 */
namespace ElveTro.Gameplay.LevelResultSystem
{
	public static class LevelResultEventTypes
	{
		public const int LevelResult = 0x19001;
	}
}
