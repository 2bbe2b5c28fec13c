/*
 * Show stores the close callback, opens the base dialog, fires onShow and fills the labels from
 * the page's localization keys; Close closes the base dialog, then runs the callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.UI;

namespace SYROVIO.DiarySystem
{
	public class DiaryDialog : UIDialog
	{
		[SerializeField]
		private TextMeshProUGUI dayLabel;

		[SerializeField]
		private TextMeshProUGUI descriptionText;

		[SerializeField]
		private UnityEvent onShow;

		private Action onClose;

		public override string DialogId => "DiaryDialog";

		public void Show(DiaryPage page, Action onClose)
		{
			this.onClose = onClose;

			base.Show(null);

			onShow.Invoke();

			// onShow listeners run before these labels change, so they still see the previous
			// text.
			dayLabel.text = Localization.Get(page.label);
			descriptionText.text = Localization.Get(page.text);
		}

		public override void Close()
		{
			base.Close();

			onClose?.Invoke();
		}
	}
}
