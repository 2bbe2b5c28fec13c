/*
 * Static shortcuts that fetch a dialog controller from UIManager and pass the arguments to its
 * Show, with the message placed before the header.
 */
using UnityEngine.Events;
using ElveTro.Common.UI;
using ElveTro.UI;

namespace ElveTro
{
	public static class MessageBox
	{
		/// <summary>
		/// Checks only the plain message dialog's GameObject, not the yes/no or long variants.
		/// </summary>
		public static bool IsEnabled => UIManager.GetController<MessageDialog>().gameObject.activeSelf;

		public static void ShowYesNo(string message, UnityAction yes, UnityAction no, UIDialog parent = null)
		{
			// The yes/no dialog always gets the localized "Information" header.
			UIManager.GetController<MessageYesNoDialog>().Show(message, Localization.Get("Information"),yes, no, parent);
		}

		public static void Show(string header, string message, UIDialog parent = null)
		{
			UIManager.GetController<MessageDialog>().Show(message, header, parent: parent);
		}

		public static void ShowLong(string header, string message, UnityAction close, UIDialog parent = null)
		{
			UIManager.GetController<MessageLongDialog>().Show(message, header, close, parent: parent);
		}

		public static void Show(string header, string message, UnityAction close, UIDialog parent = null)
		{
			UIManager.GetController<MessageDialog>().Show(message, header, close, parent: parent);
		}
	}
}
