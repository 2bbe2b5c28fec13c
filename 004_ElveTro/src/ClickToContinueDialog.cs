/*
 * Runs the pre-level dialog. On each enable it titles itself with the current level's name, lists
 * up to three quests, and shows one button of each settings pair (hints, dialogs) to match the
 * saved CommonSettings. Button handlers flip a setting, save it, announce the change and redraw
 * only their own pair. Show stores a close callback, and Close runs it and then raises the click
 * and StartLevelDialogClose events that ClickToContinueDialogAction waits for.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Analytics;
using ElveTro.Analytics.Data.Events;
using ElveTro.Base;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.TrainingSystem;
using ElveTro.UI;
using ElveTro.Common.UserSettingsSystem;

public class ClickToContinueDialog : UIDialog, IUIController
{
    [SerializeField] private Text header;
    [SerializeField] private TextMeshProUGUI tasksHeader;
    [SerializeField] private Button enableHintsButton;
    [SerializeField] private Button disableHintsButton;
    [SerializeField] private Button enableDialogsButton;
    [SerializeField] private Button gameModeButton;
    /// <summary>
    /// When false, UpdateGameMode leaves gameModeImage untouched.
    /// </summary>
    [SerializeField] private bool changeGameModeSprite;
    [SerializeField] private Image gameModeImage;
    /// <summary>
    /// Indexed by the integer value of the profile's levelComplexity, so the entry order must
    /// follow that enum's values.
    /// </summary>
    [SerializeField] private Sprite[] gameModeIcons;
    [SerializeField] private Button disableDialogsButton;
    [SerializeField] private Text dialogsText;
    [SerializeField] private Text hintsText;
    /// <summary>
    /// Rows for the quest list; OnEnable fills at most the first three and passes null to every row
    /// after the filled ones.
    /// </summary>
    [SerializeField] private List<StartUITaskItemView> taskItemViews;

    /// <summary>
    /// Set by Show and invoked by Close. It is never cleared, so a later Close without a new Show
    /// runs the same callback again.
    /// </summary>
    UnityEngine.Events.UnityAction _onClose;

    public override string DialogId => "ClickToContinueDialog";

    public void Awake()
    {
        // Set again in OnEnable, so the text is refreshed each time the dialog opens.
        tasksHeader.text = Localization.Get("TASKS");

        // Keeps the icon in step with every later GameModeChanged event, not only with the refresh
        // done below.
        EM.StartListening(EventTypes.GameModeChanged, UpdateGameMode);
        // Each toggle saves the profile and triggers Changed before refreshing its own buttons,
        // so listeners such as EnvironmentQualityControl re-read settings.
        enableHintsButton.onClick.AddListener(() =>
        {
            ProfileManager.GetProfileData<CommonSettings>().hints = true;
            ProfileManager.Save();
            EM.Trigger(UserSettingsEventTypes.Changed);
            UpdateHintButtons();
        });

        disableHintsButton.onClick.AddListener(() =>
        {
            ProfileManager.GetProfileData<CommonSettings>().hints = false;
            ProfileManager.Save();
            EM.Trigger(UserSettingsEventTypes.Changed);
            UpdateHintButtons();
        });

        enableDialogsButton.onClick.AddListener(() =>
        {
            ProfileManager.GetProfileData<CommonSettings>().disableDialogs = false;
            ProfileManager.Save();
            EM.Trigger(UserSettingsEventTypes.Changed);
            UpdateDialogButtons();
        });

        disableDialogsButton.onClick.AddListener(() =>
        {
            ProfileManager.GetProfileData<CommonSettings>().disableDialogs = true;
            ProfileManager.Save();
            EM.Trigger(UserSettingsEventTypes.Changed);
            UpdateDialogButtons();
        });


        // The game mode button is optional. Without it the icon is not set here and no click
        // handler is added, though the subscription above still refreshes the icon on mode
        // changes.
        if (gameModeButton != null)
        {
            UpdateGameMode();
            gameModeButton.onClick.AddListener(() =>
            {
                // Plays the click before opening the mode dialog.
                EM.Trigger(EventTypes.ButtonClick);
                UIManager.GetController<GameModeDialog>().Show(null);
            });
        }

    }

    /// <summary>
    /// base.Show runs first and the callback is stored afterwards, so it is in place for the Close
    /// that ends this showing.
    /// </summary>
    public void Show(UnityEngine.Events.UnityAction onClose, UIDialog parent = null)
    {
        base.Show(parent);
        _onClose = onClose;
    }

    private void Play()
    {
        // Close plays the click as well. ClickToContinueDialogAction listens for the
        // StartLevelDialogClose event.
        EM.Trigger(EventTypes.ButtonClick);
        EM.Trigger(EventTypes.StartLevelDialogClose);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        header.text = Localization.Get($"{LoadManager.CurrentLevel}-Name");

        tasksHeader.text = Localization.Get("TASKS");

        // Keeps quests in any state but Inactive, plus inactive ones flagged
        // alwaysShowInStartWindow, in the order QuestSystem.Quests yields them.
        var activeQuests = QuestSystem.Quests.Where(x => x.State != Quest.States.Inactive || x.alwaysShowInStartWindow);

        int count = 0;
        foreach (var item in activeQuests)
        {
            // Only the first three matches get a row, and later ones are iterated but skipped.
            // With five matches, rows 0 to 2 are filled and count ends at 3.
            if (count < 3)
            {
                taskItemViews[count].UpdateTaskInfo(item);
                count++;
            }
        }

        // Clear unfilled rows
        for (int i = count; i < taskItemViews.Count; i++)
        {
            taskItemViews[i].UpdateTaskInfo(null);
        }

        UpdateHintButtons();
        UpdateDialogButtons();
    }

    void UpdateHintButtons()
    {
        // On levels without training support all three hint controls are hidden, whatever the
        // saved hint setting.
        if(TrainingSystem.LevelSupportTraining)
        {
            var profile = ProfileManager.GetProfileData<CommonSettings>();
            var enableHints = TrainingSystem.LevelSupportTraining ? profile.hints : false;
            // Exactly one of the pair is visible: with hints on, only the disable button shows.
            enableHintsButton.gameObject.SetActive(!profile.hints);
            disableHintsButton.gameObject.SetActive(profile.hints);
            hintsText.gameObject.SetActive(true);
        }
        else
        {
            enableHintsButton.gameObject.SetActive(false);
            disableHintsButton.gameObject.SetActive(false);
            hintsText.gameObject.SetActive(false);
        }
    }

    void UpdateDialogButtons()
    {
        var profile = ProfileManager.GetProfileData<CommonSettings>();
        // disableDialogs true means dialogs are off, so the enable button shows; the two buttons
        // are never visible together.
        enableDialogsButton.gameObject.SetActive(profile.disableDialogs);
        disableDialogsButton.gameObject.SetActive(!profile.disableDialogs);
    }

    void UpdateGameMode()
    {
        // Without a profile, or with changeGameModeSprite off, the icon is left as it is.
        if(ProfileManager.HasProfile)
        {
            if (changeGameModeSprite)
            {
                var profile = ProfileManager.GetProfileData<GameplayProfileData>();
                gameModeImage.sprite = gameModeIcons[(int)profile.levelComplexity];

            }
        }
    }
    /// <summary>
    /// The dialog closes first, then the Show callback runs, and only after that does Play raise
    /// StartLevelDialogClose for its listeners.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _onClose?.Invoke();
        Play();
    }
}
