/*
 * Time event codes in the 0x30000 block: pause and win dialog.
 */
using UnityEngine;

namespace ElveTro.Common.Times
{
	public static class TimeEvents
	{
		public const int Pause = 0x30001;
		public const int WinDialog = 0x30002;
	}
}
