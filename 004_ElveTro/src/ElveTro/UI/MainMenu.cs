/*
 * Drives the main menu: it shows the selected profile's name and game-mode icon, keeps them
 * current through profile and game-mode events, loads the next level from a button, and forces
 * profile creation when no profile exists. Start subscribes the handlers that OnDestroy removes,
 * so the two lists must stay identical.
 */
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Gameplay;
using ElveTro.Level;
using ElveTro.Level.Settings;

namespace ElveTro.UI
{
	public class MainMenu : MonoBehaviour, IUIController
	{
		[SerializeField] Image gameModeImage;
		[SerializeField] Sprite[] gameModeIcons;
		[SerializeField] Text profileName;

		[SerializeField] GameObject map;
		[SerializeField] UnityEngine.UI.Button playNextLavel;

		void Start()
		{

			UpdateProfile();
			EM.StartListening(EventTypes.LastProfileDeleted, LastProfileDeleted);
			EM.StartListening(ProfileEventTypes.ProfileChanged, UpdateProfile);
			EM.StartListening(EventTypes.GameModeChanged, UpdateProfile);

			// Hides the map before loading. When LoadManager has no next level, the click does
			// nothing.
			playNextLavel.onClick.AddListener(
				() =>
				{
					LevelData levelSettings = LoadManager.NextOrLastLavel;
					if (levelSettings != null)
					{
						map.SetActive(false);
						LoadManager.Load(levelSettings.key);
					}
				}
			);

			if (!ProfileManager.HasProfile)
			{
				// With no profile, the new-profile dialog opens and cannot be closed, so a profile
				// must be created first.
				NewProfileDialog dialog = UIManager.GetController<NewProfileDialog>();
				dialog.CanClose = false;
				dialog.gameObject.SetActive(true);
			}
		}
		
		private void LastProfileDeleted()
		{
			profileName.text = "...";
		}
		
		/// <summary>
		/// Every profile, deletion-free change or game-mode event reaching here with a profile also
		/// schedules another delayed quality check.
		/// </summary>
		private void UpdateProfile()
		{
			if (!ProfileManager.HasProfile)
			{
				profileName.text = "...";
				return;
			}

			profileName.text = ProfileManager.SelectedProfileName;

			// Once the frame rate has settled, a profile not yet asked is asked about low quality.
			TimeManager.PutTimeAction(5f, () =>
			{
				QualityAnalizerManager quality = LevelBuffer.GetManager<QualityAnalizerManager>();
				if (quality != null && !ProfileManager.GetProfileData<QualityProfileData>().messageReceived)
					quality.CheckSystem(() => { });
			});

			GameplayProfileData gameplay = ProfileManager.GetProfileData<GameplayProfileData>();
			// The levelComplexity value indexes gameModeIcons directly, so the array needs an icon
			// for every value.
			gameModeImage.sprite = this.gameModeIcons[(int)gameplay.levelComplexity];
		}

		private void OnDestroy()
		{
			EM.StopListening(EventTypes.LastProfileDeleted, LastProfileDeleted);
			EM.StopListening(ProfileEventTypes.ProfileChanged, UpdateProfile);
			EM.StopListening(EventTypes.GameModeChanged, UpdateProfile);
		}

		public void ApplicationExit()
		{
			Application.Quit();
		}
	}
}
