/*
 * Game timer event codes 0x18001 to 0x18003: timeout, mark passed and pause.
 */
namespace ElveTro.Gameplay.GameTimerSystem
{
	public static class GameTimerEventTypes
	{
		public const int Timeout = 0x18001;
		public const int MarkPassed = 0x18002;
		public const int Pause = 0x18003;
	}
}
