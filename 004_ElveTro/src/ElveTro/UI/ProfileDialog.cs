/*
 * Profile management screen: lists the saved profiles in its slot buttons, shows progress
 * statistics for the selected profile, and lets the player switch, create or delete profiles.
 * Enabling the dialog refreshes the statistics and slots, and switching, deleting and the
 * ProfileChanged event lead back to the same refresh. While a confirmation or the new-profile
 * dialog is open, its buttons are disabled and CanClose is false. They are re-enabled and
 * rechecked when that flow ends.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Comics;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Extensions;
using ElveTro.Gameplay.ExperienceSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;
using ElveTro.Puzzle;
using UCLocalizationSystem;
using SYROVIO.Container;

namespace ElveTro.UI
{
    public class ProfileDialog : UIDialog
    {
        [SerializeField] Button[] setProfileBtn;
        [SerializeField] Text[] setProfileTxt;
        [SerializeField] Button createNew;
        [SerializeField] Button delete;
        [SerializeField] Text info;

        [SerializeField] NewProfileDialog newProfileDialog;
        [SerializeField] MessageYesNoDialog yesNoDialog;

        public override string DialogId
        {
            get { return "ProfileDialog"; }
        }

        protected override void Start()
        {
            base.Start();
            // On a profile change, buttons are re-enabled and the per-slot rules are reapplied.
            EM.StartListening(ProfileEventTypes.ProfileChanged, (() => SetEnabledButtons(true, true)));
            for (int i = 0; i < setProfileBtn.Length; i++)
            {
                // The index is copied so that each lambda keeps its own slot. The label text is
                // read at click time, so it always holds the name currently shown.
                int indx = i;
                setProfileBtn[i].onClick.AddListener(() => { OnClickProfileBtn(setProfileTxt[indx].text); });
            }

            createNew.onClick.AddListener(OnNewProfile);
            delete.onClick.AddListener(OnDelete);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetEnabledButtons(true);
            OnUpdateData();
        }

        protected void OnDisable()
        {
            EM.StopListening(ProfileEventTypes.ProfileChanged, (() => SetEnabledButtons(true, true)));
        }

        void OnUpdateData()
        {
            if (!ProfileManager.HasProfile)
            {
                // Without a profile the dialog cannot be closed until one is created.
                CanClose = false;
                info.text = Localization.Get("YOU_MUST_CREATE_PROFILE");
            }
            else
            {
                LevelSettings levelSettings = SGContainer.Get<LevelSettings>();
                LevelProfileData levelProfile = ProfileManager.GetProfileData<LevelProfileData>();
                int levelCount = levelSettings.LevelDatas.Count;
                // The count is clamped to the level total. For example, 45 completed of 40 gives
                // done 40 and 100%, while 10 of 40 gives 25%.
                var done = levelProfile.CompleteLevelsCount > levelCount ? levelCount : levelProfile.CompleteLevelsCount;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}: {1}%", Localization.Get("GAME_PASSED_ON"), (int)(((float)done / levelCount) * 100));
                sb.AppendLine();

                sb.AppendFormat("{0}: {1}/{2}", Localization.Get("LEVELS_COMPLETE"), done, levelCount);
                sb.AppendLine();

                // Gold levels are the results with exactly three stars.
                int goldLevels = levelProfile.LevelResults.Count(x => x.stars == 3);
                sb.AppendFormat("{0}: {1}", Localization.Get("GOLD_LEVELS"), goldLevels);
                sb.AppendLine();
	var expProf=ProfileManager.GetProfileData<ExperienceProfileData>();
	string score =expProf.mainScore.NumberToString();

                // An empty formatted score is shown as 0.
                if (string.IsNullOrEmpty(score))
                    score = "0";

                sb.AppendFormat("{0}: {1}", Localization.Get("SCORE"), score);
                sb.AppendLine();

                int paints = 0;
                var comProf = ProfileManager.GetProfileData<ComicsProfileData>();
                // Missing comics data counts as zero paints.
                if (comProf != null)
                {
                    paints = comProf.paintCount;
                }

                sb.AppendFormat("{0}: {1}", Localization.Get("PAINT_COUNT"), paints);
                sb.AppendLine();

                int puzzles = 0;
                var puzzleProf = ProfileManager.GetProfileData<PuzzleProfileSettings>();
                // Missing puzzle data or piece list counts as zero puzzles.
                if (puzzleProf != null && puzzleProf.collectPieces != null)
                {
                    puzzles = puzzleProf.collectPieces.Count;
                }

                sb.AppendFormat("{0}: {1}", Localization.Get("PUZZLE_COUNT"), puzzles);
                sb.AppendLine();

                info.text = sb.ToString();
            }

            UpdateButtons();
        }

        void UpdateButtons()
        {
            string[] profiles = ProfileManager.GetProfileNames();
            // Delete needs at least one profile. Create needs a free slot: with 3 slots and 3
            // profiles, create is disabled. The selected profile's button is made
            // non-interactable, and unused slots are hidden.
            delete.interactable = profiles.Length > 0;
            createNew.interactable = profiles.Length < setProfileBtn.Length;
            int i = 0;
            foreach (var pName in profiles)
            {
                setProfileBtn[i].gameObject.SetActive(true);
                setProfileTxt[i].text = pName;
                setProfileBtn[i].interactable = pName != ProfileManager.SelectedProfileName;
                i++;
            }

            for (int j = i; j < setProfileBtn.Length; j++)
            {
                setProfileBtn[j].gameObject.SetActive(false);
            }
        }

        void OnClickProfileBtn(string profileName)
        {
            var quality = ProfileManager.GetProfileData<QualityProfileData>();
            var mainQuality = ProfileManager.GetMainData<QualityMainData>();

            // The quality flag is read from the current profile before SetProfile switches
            // profiles, so the main data keeps the quality of the profile being left.
            mainQuality.previousQuality = quality.isLowQuality;

            EM.Trigger(EventTypes.ButtonClick);
            ProfileManager.SetProfile(profileName);

            OnUpdateData();
        }

        void OnDelete()
        {
            EM.Trigger(EventTypes.ButtonClick);
            CanClose = false;
            SetEnabledButtons(false);
            yesNoDialog.Show(
                string.Format(Localization.Get("DELETE_PROFILE_MESSAGE"), ProfileManager.SelectedProfileName), Localization.Get("DELETE_PROFILE_HEADER"),
                new UnityEngine.Events.UnityAction(() =>
                {
                    // Removes the selected profile. When that was the last one, the exception path
                    // shows a placeholder label, raises LastProfileDeleted and opens a new-profile
                    // dialog that cannot be closed.
                    try
                    {
                        ProfileManager.RemoveProfile();
                        OnUpdateData();
                        CanClose = true;
                    }
                    catch (ProfilesNotFoundException)
                    {
                        setProfileTxt[0].text = "...";
                        EM.Trigger(EventTypes.LastProfileDeleted);
                        SetEnabledButtons(false);
                        newProfileDialog.CanClose = false;
                        newProfileDialog.Show(this);
                    }

                    // Runs after either path and restores the slot rules.
                    SetEnabledButtons(true, true);
                }),
                new UnityEngine.Events.UnityAction(() =>
                {
                    // Cancel only unlocks the dialog and its buttons.
                    CanClose = true;
                    SetEnabledButtons(true, true);
                }),
                this);
        }
        void OnNewProfile()
        {
            EM.Trigger(EventTypes.ButtonClick);
            newProfileDialog.Show(this);
            // The new-profile dialog is shown before this one closes. This dialog then stays
            // locked until that flow finishes.
            Close();
            CanClose = false;
            SetEnabledButtons(false);
        }

        /// <summary>
        /// Enabling all buttons and then calling UpdateButtons restores the per-profile rules that
        /// the plain overload overrides.
        /// </summary>
        void SetEnabledButtons(bool enabled, bool update)
        {
            SetEnabledButtons(enabled);
            if (update)
            {
                UpdateButtons();
            }
        }
        void SetEnabledButtons(bool enabled)
        {
            for (int i = 0; i < setProfileBtn.Length; i++)
            {
                setProfileBtn[i].interactable = enabled;
            }

            createNew.interactable = enabled;
            delete.interactable = enabled;
            close.interactable = enabled;
        }
    }
}
