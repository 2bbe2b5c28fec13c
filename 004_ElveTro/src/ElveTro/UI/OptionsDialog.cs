/*
 * Options screen that loads audio, display, hint, cursor, dialog, quality and language settings
 * from the profile data into its controls when it is enabled, and writes them back when the save
 * button is pressed. The volume sliders take effect at once: each change sends the value to the
 * audio manager, stores it in AudioProfileData and schedules a delayed profile save through the
 * unsaved flag. Saving compares every control with the stored data. Only when something differs
 * does it write the settings, raise the change events and save the profile. The dialog closes
 * either way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Audio;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.Common.UI;
using SYROVIO.Container;
using UCLocalizationSystem;
using UCLocalizationSystem.Consts;
using ElveTro.Common.UserSettingsSystem;

namespace ElveTro.UI
{
    public class OptionsDialog : UIDialog
    {
        [SerializeField] Slider sounds;
        [SerializeField] Slider music;
        [SerializeField] Toggle fullScreen;
        [SerializeField] Toggle hints;
        [SerializeField] Toggle systemCursor;
        [SerializeField] Toggle disableDialogs;
        [SerializeField] Toggle optimization;
        [SerializeField] Dropdown languageDropdown;
        [SerializeField] Button save;
        [SerializeField] Button credits;

        public override string DialogId
        {
            get { return "OptionsDialog"; }
        }

        /// <summary>
        /// Set by the volume slider handlers and cleared by ProfileSave. Quick slider moves queue
        /// several delayed saves, but only the first one to run writes the profile; the later ones
        /// do nothing unless more changes follow.
        /// </summary>
        public bool unsaved;

        /// <summary>
        /// Listeners are added once per instance, so enabling the dialog again does not add them
        /// twice.
        /// </summary>
        private void Awake()
        {
            music.onValueChanged.AddListener(OnMusicSliderChange);
            sounds.onValueChanged.AddListener(OnSoundsSliderChange);
            save.onClick.AddListener(OnSave);
            credits.onClick.AddListener(OnCredits);
        }

        /// <summary>
        /// Language ids in the same order as the dropdown options, so a dropdown index maps
        /// straight to an entry here. The list is filled on the first enable only.
        /// </summary>
        List<string> languages = new List<string>();
        protected override void OnEnable()
        {
            base.OnEnable();

            CommonSettings commonSettings = ProfileManager.GetProfileData<CommonSettings>();
            QualityProfileData qualityProfileData = ProfileManager.GetProfileData<QualityProfileData>();
            AudioProfileData audioProfileData = ProfileManager.GetProfileData<AudioProfileData>();

            sounds.value = audioProfileData.soundsVolume;
            music.value = audioProfileData.musicVolume;
            fullScreen.isOn = commonSettings.fullScreen;
            hints.isOn = commonSettings.hints;
            systemCursor.isOn = commonSettings.systemCursor;
            // The toggle shows the inverse of disableDialogs: on means dialogs are shown. OnSave
            // inverts it back.
            disableDialogs.isOn = !commonSettings.disableDialogs;
            optimization.isOn = qualityProfileData.isLowQuality;

            if (languageDropdown != null)
            {
                // The options are built once. Later enables reuse them and only reselect the
                // current language.
                if (languages.Count == 0)
                {
                    languages = Localization.Languages;
                    List<Dropdown.OptionData> languageOptions = new List<Dropdown.OptionData>();
                    foreach (var lanuage in languages)
                    {
                        string l = "";
                        // Maps a language id to its display label. An id that is not listed gets
                        // an empty label but still takes a slot, which keeps the indices aligned
                        // with languages.
                        switch (lanuage)
                        {
                            case "English":
                                l = "English";
                                break;
                            case "Russian":
                                l = "Русский";
                                break;
                            case "French":
                                l = "Français";
                                break;
                            case "Spanish":
                                l = "Español";
                                break;
                            case "German":
                                l = "Deutsch";
                                break;
                            case "Dutch":
                                l = "Nederlands";
                                break;

                        }
                        languageOptions.Add(new Dropdown.OptionData(l));
                    }
                    languageDropdown.AddOptions(languageOptions);
                }

                // The saved language is selected by its position in languages.
                int ind = languages.IndexOf(commonSettings.language);
                languageDropdown.value = ind;
            }
        }

        void OnSave()
        {
            EM.Trigger(EventTypes.ButtonClick);
            CommonSettings commonSettings = ProfileManager.GetProfileData<CommonSettings>();
            QualityProfileData qualityProfileData = ProfileManager.GetProfileData<QualityProfileData>();
            AudioProfileData audioProfileData = ProfileManager.GetProfileData<AudioProfileData>();

            // Nothing is written, signalled or saved unless at least one control differs from the
            // stored data.
            if (sounds.value != audioProfileData.soundsVolume
                || music.value != audioProfileData.musicVolume
                || fullScreen.isOn != commonSettings.fullScreen
                || systemCursor.isOn != commonSettings.systemCursor
                || hints.isOn != commonSettings.hints
                || disableDialogs.isOn != !commonSettings.disableDialogs
                || optimization.isOn != qualityProfileData.isLowQuality
                || (languageDropdown != null && languages[languageDropdown.value] != commonSettings.language))
            {
                // This must be computed before the assignments below overwrite fullScreen, or a
                // fullscreen change would never count. For example, stored windowed with the
                // toggle on gives true here.
                bool resolutionChanged = fullScreen.isOn != commonSettings.fullScreen || optimization.isOn != qualityProfileData.isLowQuality;
                audioProfileData.soundsVolume = sounds.value;
                audioProfileData.musicVolume = music.value;
                commonSettings.fullScreen = fullScreen.isOn;
                commonSettings.hints = hints.isOn;
                commonSettings.systemCursor = systemCursor.isOn;
                commonSettings.disableDialogs = !disableDialogs.isOn;
                if (resolutionChanged)
                {
                    commonSettings.fullScreen = fullScreen.isOn;
                    // The quality flag is stored only on this branch. That still covers every case
                    // where it differs, because any change to it makes resolutionChanged true. The
                    // resolution is then reapplied and listeners are notified.
                    qualityProfileData.isLowQuality = optimization.isOn;
                    ResolutionControl.UpdateResolution();
                    EM.Trigger(EventTypes.UpdateResolution);
                }

                EM.Trigger(UserSettingsEventTypes.Changed);

                if (languageDropdown != null)
                {
                    commonSettings.language = languages[languageDropdown.value];
                    // The language last applied is read from PlayerPrefs. The language switch and
                    // the refresh of the window title, texts and quest list happen only on a real
                    // change.
                    if (PlayerPrefs.GetString(UCLocalizationConsts.LANGUAGE_KEY) != commonSettings.language)
                    {
                        LocalizeObserver.SetLanguage(commonSettings.language);
                        WindowsTitleNameControl.UpdateTitle();
                        EM.Trigger(EventTypes.LanguageChanged);
                        EM.Trigger(QuestEventTypes.QuestsUpdate, QuestSystem.Quests);
                    }
                }

                // One save covers all the settings changed above.
                ProfileManager.Save();
            }
            Close();
        }


        public void PlaySwitchSound()
        {
            EM.Trigger(EventTypes.SwitchClick);
        }

        /// <summary>
        /// Called by name through Invoke from the slider handlers.
        /// </summary>
        void ProfileSave()
        {
            if (unsaved)
            {
                ProfileManager.Save();
                unsaved = false;
            }
        }

        void OnCredits()
        {
            EM.Trigger(EventTypes.ButtonClick);
            Close();
            UIManager.GetController<CreditsDialog>().Show(null);
        }

        void OnMusicSliderChange(float value)
        {
            var audioProfileData = ProfileManager.GetProfileData<AudioProfileData>();
            audioProfileData.musicVolume = music.value;
            AudioManager.SetVolumeMusic(audioProfileData.musicVolume);
            unsaved = true;
            // Invoke looks the method up by its name string, so renaming ProfileSave breaks the
            // delayed save.
            Invoke("ProfileSave", 0.5f);
        }

        void OnSoundsSliderChange(float value)
        {
            var audioProfileData = ProfileManager.GetProfileData<AudioProfileData>();
            audioProfileData.soundsVolume = sounds.value;
            // The sounds slider drives three channels: special sounds, regular sounds and ambient.
            AudioManager.SetVolumeSpecialSounds(audioProfileData.soundsVolume);
            AudioManager.SetVolumeSounds(audioProfileData.soundsVolume);
            AudioManager.SetVolumeAmbient(audioProfileData.soundsVolume);

            unsaved = true;
            Invoke("ProfileSave", 0.5f);
        }
    }
}
