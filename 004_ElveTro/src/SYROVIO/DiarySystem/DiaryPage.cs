/*
 * One serializable diary entry; label and text are localization keys.
 */
using System;

namespace SYROVIO.DiarySystem
{
	[Serializable]
	public class DiaryPage
	{
		public string levelKey;
		public string label;
		public string text;
	}
}
