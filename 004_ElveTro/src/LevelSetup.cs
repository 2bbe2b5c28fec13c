/*
 * Runs the start and end flow of a gameplay level. Awake stores the instance that the static flags
 * read. Start fires the level-start events, subscribes to level events and begins the intro chain:
 * an optional start cutscene, then the start dialogue, the start message, a click-to-continue or
 * skip-tutorial window, and finally the tutorial. diaryStartType decides where a diary page is
 * inserted. On a level result the characters walk to the finish waypoint, and CharactersFinished
 * then leads to the win dialog. OnDestroy removes each subscription made in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Cutscene;
using ElveTro.Debuging;
using ElveTro.Dialogues;
using ElveTro.Gameplay;
using ElveTro.Gameplay.GameTimerSystem.UI;
using ElveTro.Gameplay.LevelResultSystem.UI;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.PathFind;
using ElveTro.TrainingSystem;
using ElveTro.UI;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.LevelResultSystem;

public class LevelSetup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Unity's overloaded null check makes a destroyed component compare equal to
    /// null, so the static properties fall back to false once it is gone.
    /// </summary>
    private static LevelSetup instance;
    
    [SerializeField, HideInInspector] private bool startCutsceneOnStart;
    [SerializeField, HideInInspector] private bool startCutsceneOnLevelResult;
    [SerializeField, HideInInspector] private bool startDialogOnStart;
    [SerializeField, HideInInspector] private bool startMessageOnStart;
    [SerializeField, HideInInspector] private string startMessageHeaderTag;
    [SerializeField, HideInInspector] private string startMessageTag;
    [SerializeField, HideInInspector] private bool startTutorialOnStart;
    [SerializeField] private DiaryStartType diaryStartType = DiaryStartType.BeforeWin;
    [SerializeField] private UnityEvent onLevelStart;
    [SerializeField] private UnityEvent onShowWinDialog;
    [SerializeField] private UnityEvent onRestart;

    /// <summary>
    /// Set only when the start cutscene was shown. This lets OnCutsceneClose continue the intro
    /// chain once and ignore later cutscene closes.
    /// </summary>
    private bool cutsceneOnStartLaunched;
    /// <summary>
    /// Set by OnLevelResult; together with startCutsceneOnLevelResult it makes the next cutscene
    /// close load "Map".
    /// </summary>
    private bool gameIsFinished;
    private int? customApproach;
    private bool endlessActivation;
    /// <summary>
    /// Delegates are kept in fields so that OnDestroy passes the same instances to StopListening; a
    /// fresh lambda would not match.
    /// </summary>
    private UnityAction onInitUI;
    private UnityAction<object> onDisableGameObjectsWithName;
    
    public static bool IsGameplayLevel { get => instance != null; }
    public static bool StartCutsceneOnStart { get => instance == null ? false : instance.startCutsceneOnStart; }
    public static bool StartCutsceneOnLevelResult { get => instance == null ? false : instance.startCutsceneOnLevelResult; }
    public static bool StartDialogOnStart { get => instance == null ? false : instance.startDialogOnStart; }
    public static bool StartMessageOnStart { get => instance == null ? false : instance.startMessageOnStart; }
    public static bool StartTutorialOnStart { get => instance == null ? false : instance.startTutorialOnStart; }
    
    public DiaryStartType DiaryStartType { get => diaryStartType; }
    public int? CustomApproach => customApproach;
    public bool EndlessActivation => endlessActivation;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        EM.Trigger(EventTypes.LevelPlayed);
        EM.Trigger(EventTypes.StartLevel);
        // Runs here and again on each GameModeChanged.
        UpdateTimerVisibility();
        EM.Trigger(EventTypes.UpdateGameModeState);
        EM.Trigger(EventTypes.ScoreChanged);
        EM.Trigger(EventTypes.LevelLoaded, LoadManager.CurrentLevel);
        EM.StartListening(EventTypes.InitUI, onInitUI = () => EM.Trigger(EventTypes.LevelLoaded, LoadManager.CurrentLevel));
        EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);
        EM.StartListening(EventTypes.GameModeChanged, OnGameModeChanged);
        EM.StartListening(CutsceneEventTypes.Close, OnCutsceneClose);
        EM.StartListening(CharacterEventTypes.CharactersFinished, OnCharactersFinished);
        EM.StartListening(EventTypes.EnableDebug, EnableDebug);
        EM.StartListening(EventTypes.LevelRestart, OnLevelRestart);
        EM.StartListening(EventTypes.DisableGameObjectsWithName, onDisableGameObjectsWithName = (data) =>
        {
            // The payload must be a string array. FindObjectsOfType returns only active objects,
            // and names are matched case-sensitively: tags {"Tree"} disable both "Tree_01" and
            // "BigTree".
            var tags = (string[]) data;

            foreach (var gameObject in FindObjectsOfType<GameObject>())
            {
                foreach (var tag in tags)
                {
                    if (gameObject.name.Contains(tag))
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        });
        
        if (startCutsceneOnStart)
        {
            // The cutscene id is the level name plus "_start". The third argument is true only
            // when neither a start dialogue nor a start message is configured.
            CutsceneSystem.Show(LoadManager.CurrentLevel + "_start", false, !startDialogOnStart && !startMessageOnStart);
            cutsceneOnStartLaunched = true;
        }
        else
        {
            ShowDialogOnStart();
        }
        
        onLevelStart.Invoke();
    }
    
    void OnCustomApproach(int? value)
    {
        customApproach = value;
    }
    
    void OnCharactersFinished()
    {
        // With BeforeWin the diary page comes first and the win dialog opens from its callback;
        // any other type opens the win dialog directly.
        if (diaryStartType == DiaryStartType.BeforeWin)
        {
            DiarySystem.ShowPage(ShowWinDialog);
            return;
        }
        else
            ShowWinDialog();
    }

    void OnLevelRestart()
    {
        onRestart.Invoke();
    }
    
    void OnGameModeChanged()
    {
        UpdateTimerVisibility();
    }

    void UpdateTimerVisibility()
    {
        var timerView = UIManager.GetController<GameTimerView>();
        
        var profile = ProfileManager.GetProfileData<GameplayProfileData>();
        
        // The timer view is turned off only for "LVL-01" at a complexity other than Hard; nothing
        // here turns it back on.
        if (profile.levelComplexity != LevelComplexity.Hard)
        {
            if (LoadManager.CurrentLevel == "LVL-01")
                timerView.gameObject.SetActive(false);
        }
    }
    
    void ShowWinDialog()
    {
        var result = UIManager.GetController<WinDialog>();
        result.Show();
        onShowWinDialog.Invoke();
    }

    void OnDestroy()
    {
        EM.Trigger(EventTypes.LevelUnloaded);
        EM.StopListening(EventTypes.InitUI, onInitUI);
        EM.StopListening(LevelResultEventTypes.LevelResult, OnLevelResult);
        EM.StopListening(EventTypes.GameModeChanged, OnGameModeChanged);
        EM.StopListening(CutsceneEventTypes.Close, OnCutsceneClose);
        EM.StopListening(CharacterEventTypes.CharactersFinished, OnCharactersFinished);
        EM.StopListening(EventTypes.EnableDebug, EnableDebug);
        EM.StopListening(EventTypes.LevelRestart, OnLevelRestart);
        EM.StopListening(EventTypes.DisableGameObjectsWithName, onDisableGameObjectsWithName);
    }
    
    /// <summary>
    /// Marks the game as finished so that closing a level-result cutscene loads "Map", then walks
    /// the characters to the finish before CharactersFinished is sent.
    /// </summary>
    void OnLevelResult(object data)
    {
        gameIsFinished = true;
        GoToFinishPoint(() =>
        {
            EM.Trigger(CharacterEventTypes.CharactersFinished);
        });
    }

    void EnableDebug()
    {
        DebugMenu.SetEnabled(true);
    }

    void OnCutsceneClose()
    {
        if (cutsceneOnStartLaunched)
        {
            cutsceneOnStartLaunched = false;
            
            // With AfterCutscene the diary page is placed between the start cutscene and the start
            // dialogue.
            if (diaryStartType == DiaryStartType.AfterCutscene)
            {
                DiarySystem.ShowPage(ShowDialogOnStart);
            }
            else
            {
                ShowDialogOnStart();
            }
        }

        if (gameIsFinished && startCutsceneOnLevelResult)
        {
            LoadManager.Load("Map");
        }
    }
    
    void ShowDialogOnStart()
    {
        var commonSettings = ProfileManager.GetProfileData<CommonSettings>();
        // The dialogue is skipped when CommonSettings.disableDialogs is set. Every branch ends in
        // StartMessageDialog, so the chain goes on.
        if (startDialogOnStart && !commonSettings.disableDialogs)
        {
            var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
            // If ShowDialog throws, the error is logged and the chain continues at once instead of
            // waiting for a dialogue callback.
            try
            {
                dialogueManager.ShowDialog(LoadManager.CurrentLevel + "_start", () =>
                {
                    StartMessageDialog();
                });
            }
            catch (Exception ex)
            {
                Debug.LogError("Не удалось отобразить диалог при старте уровня! " + ex.Message);
                StartMessageDialog();
            }
        }
        else
        {
            StartMessageDialog();
        }
    }

    void StartMessageDialog()
    {
        if (startMessageOnStart)
        {
            var window = UIManager.GetController<MessageDialog>();
            // Body and header are localization tags resolved through Localization.Get. The chain
            // goes on only from the window's close callback.
            window.Show(Localization.Get(startMessageTag), Localization.Get(startMessageHeaderTag), () =>
            {
                StartClickToContinueScreen();
            });
        }
        else
        {
            StartClickToContinueScreen();
        }
    }

    void StartTutorial()
    {
        TrainingSystem.StartTraining(LoadManager.CurrentLevel + "_start");
    }

    void StartClickToContinueScreen()
    {
        EM.Trigger(EventTypes.TutorialStart);
        // Levels other than "LVL-01" show a click-to-continue window, whose callback goes to the
        // diary (AfterStartWindow) or straight to PrepareStartTutorial.
        if (LoadManager.CurrentLevel != "LVL-01")
        {
            var dialog = UIManager.GetController<ClickToContinueDialog>();
            dialog.Show(() =>
            {
                if(diaryStartType == DiaryStartType.AfterStartWindow)
                {
                    DiarySystem.ShowPage(PrepareStartTutorial);
                    return;
                }

                PrepareStartTutorial();
            });
        }
        else
        {
            // "LVL-01" uses the skip-tutorial window instead. With AfterStartWindow it always
            // opens, and its callback shows the diary before PrepareStartTutorial.
            var dialog = UIManager.GetController<SkipTutorialWindow>();

            if (diaryStartType == DiaryStartType.AfterStartWindow)
            {
                dialog.Show(() =>
                {
                    DiarySystem.ShowPage(PrepareStartTutorial);
                });
                return;
            }

            var profile = ProfileManager.GetProfileData<CommonSettings>();
            var data = ProfileManager.GetProfileData<ElveTro.Gameplay.LevelResultSystem.LevelProfileData>()
                .GetLevelResult(LoadManager.CurrentLevel);

            // Otherwise the window opens, with no callback, only when hints are on and the level
            // has no result or zero completions. In every other case RegisterActiveUI(false) is
            // called and no tutorial is started from here.
            if (profile.hints)
            {
                if (data == null || data.completeCount == 0)
                {
                    dialog.Show();
                    return;
                }
            }
            
            UIManager.RegisterActiveUI(false);
        }
    }

    void GoToFinishPoint(UnityAction finishAction)
    {
        // Only the first waypoint flagged isFinishPoint is used; with none, finishAction runs at
        // once.
        var finishPoint = WaypointMap.AllWaypoints.FirstOrDefault(x => x.isFinishPoint);

        if (finishPoint != null)
        {
            // The loop below uses the same filter, so checkFinish is called exactly countFinish
            // times. With zero, finishAction runs here and the loop has nothing to do.
            var countFinish = ActionQueue.Workers.Count(x => x.canGoToFinishPoint && !x.IsBonusCharacter && x.characterBase != null);
            if (countFinish == 0)
            {
                finishAction.Invoke();
            }
            int indexFinish = 0;
            var goedToFinish = new List<string>();
            // finishAction fires on the call that brings indexFinish up to countFinish. With three
            // workers, the third arrival or inactive skip runs it.
            var checkFinish = new UnityAction(() =>
            {
                if (++indexFinish == countFinish)
                {
                    finishAction.Invoke();
                }
            });
            
            foreach (var character in ActionQueue.Workers.Where(x => x.canGoToFinishPoint && !x.IsBonusCharacter && x.characterBase != null))
            {
                if (character.characterBase.gameObject.activeSelf)
                {
                    // Workers sharing an ObjectId are staggered by TimeManager. The second starts
                    // after 1/2 = 0.5 and the third after 2/2 = 1, each cancelling its current
                    // action before walking.
                    if (goedToFinish.Contains(character.ObjectId))
                    {
                        TimeManager.PutTimeAction(goedToFinish.Count(x => x == character.ObjectId) / 2f, () =>
                        {
                            character.CancelCurrentAction();
                            character.GoToPoint(finishPoint, checkFinish);
                        });
                        goedToFinish.Add(character.ObjectId);
                    }
                    else
                    {
                        goedToFinish.Add(character.ObjectId);
                        character.CancelCurrentAction();
                        character.GoToPoint(finishPoint, checkFinish);
                    }
                }
                else
                {
                    // An inactive character counts as arrived at once.
                    checkFinish.Invoke();
                }
            }
        }
        else
        {
            finishAction.Invoke();
        }
    }

    void PrepareStartTutorial()
    {
        var profile = ProfileManager.GetProfileData<CommonSettings>();

        // The tutorial, whose id is the level name plus "_start", starts only when enabled for
        // this level and CommonSettings.hints is on.
        if (startTutorialOnStart && profile.hints)
        {
            StartTutorial();
        }
    }
}
