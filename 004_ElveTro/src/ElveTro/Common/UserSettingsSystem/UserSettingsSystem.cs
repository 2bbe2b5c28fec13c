/*
 * Applies saved user settings to the running game at Start and whenever settings are reset or the
 * profile changes. With a profile it sets screen mode, resolution, audio volumes and language.
 * Without one it uses full screen and a default language. Both paths end by updating the window
 * title and raising LanguageChanged.
 */
using UnityEngine;
using ElveTro.Audio;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using UCLocalizationSystem;
using System.IO;

namespace ElveTro.Common.UserSettingsSystem
{
	public class UserSettingsSystem : MonoBehaviour
	{
		private void Awake()
		{
			EM.StartListening(UserSettingsEventTypes.Reset, ApplyUserSetting);
			EM.StartListening(ProfileEventTypes.ProfileChanged, ApplyUserSetting);
		}

		private void Start()
		{
			ApplyUserSetting();
		}

		private static void ApplyUserSetting()
		{
			if (ProfileManager.HasProfile)
			{
				var commonSettings = ProfileManager.GetProfileData<CommonSettings>();

				Screen.fullScreen = commonSettings.fullScreen;

				// An empty language falls back to the contents of default_language.txt in
				// Application.dataPath, used exactly as read. If reading throws, it uses the
				// system language when Localization lists it, otherwise the first listed language.
				// The result is written into the profile's settings object.
				if(string.IsNullOrEmpty(commonSettings.language))
				{
					try
					{
						commonSettings.language = File.ReadAllText(Path.Combine(Application.dataPath, "default_language.txt"));
					}
					catch (System.Exception)
					{
						if (Localization.Languages.Contains(Application.systemLanguage.ToString()))
							commonSettings.language = Application.systemLanguage.ToString();
						else
							commonSettings.language = Localization.Languages[0];
					}
				}

				var graphicsSettings = ProfileManager.GetProfileData<QualityProfileData>();
				var isLowQuality = ProfileManager.GetMainData<QualityMainData>().previousQuality;

				// Resolution is redone only when the quality flag differs from the main data's
				// previousQuality, or when the screen mode differs from the setting.
				if (graphicsSettings.isLowQuality != isLowQuality || Screen.fullScreen != commonSettings.fullScreen)
				{
					ResolutionControl.UpdateResolution();
					EM.Trigger(EventTypes.UpdateResolution);
				}

				var musicSettings = ProfileManager.GetProfileData<AudioProfileData>();

				AudioManager.SetVolumeAmbient(musicSettings.soundsVolume);
				AudioManager.SetVolumeMusic(musicSettings.musicVolume);
				AudioManager.SetVolumeSounds(musicSettings.soundsVolume);
				AudioManager.SetVolumeSpecialSounds(musicSettings.soundsVolume);

				LocalizeObserver.SetLanguage(commonSettings.language);

				EM.Trigger(UserSettingsEventTypes.Apply);
			}
			else
			{
				Screen.fullScreen = true;

				string lang;

				try
				{
					lang = File.ReadAllText(Path.Combine(Application.dataPath, "default_language.txt"));
				}
				catch (System.Exception)
				{
					if (Localization.Languages.Contains(Application.systemLanguage.ToString()))
						lang = Application.systemLanguage.ToString();
					else
						lang = Localization.Languages[0];
				}

				LocalizeObserver.SetLanguage(lang);
			}

			WindowsTitleNameControl.UpdateTitle();
			EM.Trigger(EventTypes.LanguageChanged);
		}
	}
}
