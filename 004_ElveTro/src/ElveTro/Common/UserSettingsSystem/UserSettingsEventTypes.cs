/*
 * User settings event codes 0x31001 to 0x31003 for change, apply and reset.
 */
namespace ElveTro.Common.UserSettingsSystem
{
	public static class UserSettingsEventTypes
	{
		public const int Changed = 0x31001;
		public const int Apply = 0x31002;
		public const int Reset = 0x31003;
	}
}
