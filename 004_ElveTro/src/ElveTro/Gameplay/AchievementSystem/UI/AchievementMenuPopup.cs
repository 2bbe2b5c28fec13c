/*
 * Queues menu-side achievement indices and shows them one at a time. OnNewAchievment enqueues an
 * index, and Check shows the head only when nothing is visible. Show fades in, fills name and
 * icon, dequeues, raises NewMenuAchievement, and schedules the sound at 0.2 s and the fade-out at
 * 3 s. HideAlpha fades out, and 0.5 s later Hide clears isView and shows the next queued index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.UI;
using UnityEngine.EventSystems;

namespace ElveTro.Gameplay.AchievementSystem.UI
{
	public class AchievementMenuPopup : MonoBehaviour, IUIController
    {
		[SerializeField]
		Text achievementName;

		[SerializeField]
		Image icon;

		AchievementSettings achievementSettings;
		CanvasAlphaLerp canvasLerp;
		
		/// <summary>
		/// Indices waiting to be shown, in arrival order; Show always takes the first.
		/// </summary>
		List<int> toAdded = new List<int>();
		bool isView = false;

		public void OnNewAchievment(int index)
		{
			// The canvas lerp is built and hidden on the first call only, so a pop-up that is
			// showing stays visible while the next one waits.
			if (canvasLerp == null)
			{
				canvasLerp = new CanvasAlphaLerp(GetComponent<CanvasGroup>(), 1f);
				canvasLerp.SetAlphaWithoutLerp(0f);
			}
			
			// Fetched on every call, so Show has the settings even on the first pop-up.
			achievementSettings = SGContainer.Get<AchievementSettings>();

			toAdded.Add(index);
			Check();
		}
		
		
		void Show()
		{
			try
			{
				canvasLerp.SetAlpha(1f);
				
				var data = achievementSettings.Achievements[toAdded[0]];

				achievementName.text = data.Name;
				icon.sprite = data.icon;
				toAdded.RemoveAt(0);

				EM.Trigger(AchievementEventTypes.NewMenuAchievement);

				Invoke(nameof(PlaySound), 0.2f);
				Invoke(nameof(HideAlpha), 3f);
			}
			catch (UnityException e)
			{
				Debug.LogError("Не удалось отображить ачивку! " + e.Message);
			}
		}


		void PlaySound()
		{
			EM.Trigger(EventTypes.AchievementMenuPlaySound);
		}


		void HideAlpha()
		{
			canvasLerp.SetAlpha(0f);

			Invoke(nameof(Hide), 0.5f);
		}


		public void Hide()
		{
			isView = false;
			Check();
		}


		/// <summary>
		/// isView stays true from Show until Hide runs, so new arrivals only queue during that
		/// time.
		/// </summary>
		void Check()
		{
			if (!isView && toAdded.Count > 0)
			{
				isView = true;
				Show();
			}
		}
    }
}
