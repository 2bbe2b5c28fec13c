/*
 * The in-level pop-up. It subscribes to NewAchievement in Awake, creates the hidden canvas fade
 * and loads the settings in Start, then cycles the queue: show, sound after 0.2 s, fade after 3 s,
 * next item 0.5 s later. It raises AchievementReceived for its sound, where the menu pop-up raises
 * a different event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.UI;
using UnityEngine.EventSystems;

namespace ElveTro.Gameplay.AchievementSystem.UI
{
	/// <summary>
	/// The in-level pop-up fed by NewAchievement. It shows queued achievements one at a time.
	/// </summary>
	public class AchievementPopop : MonoBehaviour, IUIController
    {
		[SerializeField]
		Text achievementName;

		[SerializeField]
		Image icon;

		AchievementSettings achievementSettings;
		CanvasAlphaLerp canvasLerp;
		List<int> toAdded = new List<int>();
		bool isView = false;

		private void Awake()
		{
			EM.StartListening(AchievementEventTypes.NewAchievement, OnNewAchievment);
		}
		

		void Start()
		{
			canvasLerp = new CanvasAlphaLerp(GetComponent<CanvasGroup>(), 1f);
			canvasLerp.SetAlphaWithoutLerp(0f);
			
			achievementSettings = SGContainer.Get<AchievementSettings>();
		}
		

		void OnNewAchievment(object data)
		{
			// The payload is the achievement index boxed as an int by GiveAchievments.
			int index = (int)data;
			toAdded.Add(index);
			Check();
		}
		
		
		void Show()
		{
			canvasLerp.SetAlpha(1f);
			
			// The index is the enum value, used directly as a position in the settings list.
			var data = achievementSettings.Achievements[toAdded[0]];

			achievementName.text = data.Name;
			icon.sprite = data.icon;
			toAdded.RemoveAt(0);

			// NewMenuAchievement is raised here too, so its listeners hear about in-level awards
			// as well.
			EM.Trigger(AchievementEventTypes.NewMenuAchievement);

			Invoke(nameof(PlaySound), 0.2f);
			Invoke(nameof(HideAlpha), 3f);
		}


		void PlaySound()
		{
			EM.Trigger(EventTypes.AchievementReceived);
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
		/// Shows the next queued index only when no pop-up is visible, so awards arriving together
		/// are displayed one after another.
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
