/*
 * Integer codes for game events, grouped in regions whose hexadecimal prefix marks the area:
 * 0x1xxx UI and sound, 0x3xxx level flow, 0x8xxx dialogs, 0x10001 localization, 0x12xxx and
 * 0x13xxx global, 0x15xxx and 0x16xxx training, 0x17xxx gameplay, 0x44xxx constructions and
 * 0x45xxx map. Other areas keep their codes in separate classes with their own blocks;
 * LoseEventTypes, for example, holds 0x3001 inside the level range.
 */
using ElveTro.Common.Profile;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.DebuffSystem;
using ElveTro.Gameplay.GameTimerSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.LoseSystem;
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

public static class EventTypes
{

    #region UI
    /// <summary>
    /// Numbering runs in decimal-looking steps inside hex literals: 0x1009 is followed by 0x1010,
    /// so 0x100A to 0x100F stay unused, and the same happens after 0x1019.
    /// </summary>
    public const int ButtonClick = 0x1001;
    public const int ButtonBackClick = 0x1002;

    public const int UpgradeClick = 0x1003;

    public const int ErrorClick = 0x1004;

    public const int ConfirmRadialClick = 0x1005;
    public const int CloseClick = 0x1006;
    public const int CutsceneIconClick = 0x1007;
    public const int SwitchClick = 0x1008;
    public const int UpgradeRadialClick = 0x1009;

    public const int ObjectChosen = 0x1010;

    public const int MinimapButtonClick = 0x1011;

    public const int MagicRenewal = 0x1012;

    public const int MagicSelected = 0x1013;

    public const int DisableHintsButtonClicked = 0x1014;
    public const int MinimapLastPiece = 0x1015;

    public const int UpdateResolution = 0x1016;

    public const int UpdateCharacters = 0x1017;

    //Бонус режим
    public const int ReachBaseBonusCharacter = 0x1018;

    public const int MinimapButtonBuildupClick = 0x1019;
    public const int CenterOnMinimap = 0x1020;

    public const int SpeedDownIconOn = 0x1021;
    public const int SpeedDownIconOff = 0x1022;

    public const int ShowComplexityTraining = 0x1023;
    public const int CloseComplexityTraining = 0x1024;

    public const int DisableGameObjectsWithName = 0x1025;

    public const int ButtonNextClick = 0x1026;

    public const int OnTeleportEnter = 0x1027;
	/// <summary>
	/// 0x1028 is not assigned; the codes continue from 0x1029.
	/// </summary>
	public const int PauseMusicDelay = 0x1029;

	public const int UnpauseMusicDelay = 0x1030;
	public const int CancelMusicDelay = 0x1031;
	public const int StopMenuAmbience = 0x1032;
	public const int PlayStarSound = 0x1033;
	public const int ButtonHover = 0x1034;
	
	public const int BaseSoundIndication = 0x1035;
	
	public const int UpdatePuzzleBar = 0x1036;
	public const int UpdatePuzzleBarFromPiece = 0x1037;
	
	
	public const int AudioTriggerPlaySound = 0x1038;
	public const int AudioTriggerPlaySpecialSoundLoop = 0x1039;
	public const int AudioTriggerPlaySpecialSoundNoLoop = 0x1040;
	public const int AudioTriggerStopSpecialSoundLoop = 0x1041;
	public const int PlayAmbience = 0x1042;
	public const int StopAmbience = 0x1043;
	
	public const int PauseSpecialSounds = 0x1044;
	public const int ClickNextDialogue = 0x1045;

	public const int AchievementMenuPlaySound = 0x1046;
	public const int ErrorObjectClick = 0x1047;
	public const int ConstructionEndUsingSound = 0x1048;
	public const int ConstructionDestroyConfirmSound = 0x1049;
	
	public const int ExchangeProcessingDone = 0x1050;
	public const int ExchangeWithChoiceConfirm = 0x1051;
	public const int ExchangeWithChoiceRechargeDone = 0x1052;
	public const int ExchangeWithChoiceUpgrade = 0x1053;
	
	public const int GenerateObjectDone = 0x1054;
	
	public const int OnActionApprovedSoundResourceType = 0x1055;
	
	public const int OnActionApprovedSound = 0x1056;

	public const int OnStartUsingSound = 0x1057;
	public const int OnStartUsingSoundMainObject = 0x10578;

	public const int OnEndUsingSound = 0x1059;
	public const int OnEndUsingSoundMagic = 0x1060;

	public const int StopSound = 0x1061;

	public const int OnQuestCompleteSound = 0x1062;
	public const int UpgradeOnActionApprovedSound = 0x1063;
	public const int UpgradeOnEndUsingBuilding = 0x1064;

	public const int OpenWinDialogMusic = 0x1065;
	public const int OpenWinDialogFireworks = 0x1066;
	public const int ConfirmMenuClick = 0x1067;
	
	public const int OnBeforeProcessTimeoutUpgrade = 0x1068;
	public const int OnAfterProcessTimeoutUpgrade = 0x1069;
	public const int OnStartProcessTimeoutUpgrade = 0x1070;
	public const int OnStopProcessTimeoutUpgrade= 0x1071;
	public const int OnPauseProcessTimeoutUpgrade = 0x1072;
	public const int OnUnPauseProcessTimeoutUpgrade = 0x1073;
	
	public const int PauseSounds = 0x1074;
	public const int UnPauseSounds = 0x1075;
	
	public const int DisableBonusWorkerOnSecondPart = 0x1076;
	
	public const int AppFocusOnMusic = 0x1077;

    public const int CustomApproach = 0x1078;
    public const int EndlessActivation = 0x1079;

    public const int StopSpecialSounds = 0x1080;
    public const int FinishShowMenu = 0x1081;
    public const int SelectResetSprite = 0x1082;
    /// <summary>
    /// The UI sequence ends at 0x1083, so the next UI code would be 0x1084.
    /// </summary>
    public const int SelectMainMenuSprite = 0x1083;


	#endregion


	#region Levels logic

	/// <summary>
	/// Listed first but valued 0x3015, between LevelUnloadedTaskView 0x3014 and LevelPlayed 0x3016.
	/// </summary>
	public const int LevelLoaded = 0x3015;
    /// <summary>
    /// On this code AnalyticsManager starts a fresh level record and begins counting magic use;
    /// EndLevel stops the count.
    /// </summary>
    public const int StartLevel = 0x3002;
    public const int EndLevel = 0x3003;
    public const int LevelUnloaded = 0x3004;

    public const int UpdateSelection = 0x3005;

	public const int OpenWinDialog = 0x3006;

	/// <summary>
	/// 0x3007 and 0x3008 are not assigned.
	/// </summary>
	public const int ScoreChanged = 0x3009;

	public const int EnableDebug = 0x3010;

	public const int GameModeChanged = 0x3011;

	public const int LevelClosedFromDialog = 0x3012;
	
	public const int LevelRestart = 0x3013;
	
	public const int LevelUnloadedTaskView = 0x3014;

	public const int LevelPlayed = 0x3016;
	public const int UpdateGameModeState = 0x3017;
	public const int InitUI = 0x3018;



    #endregion

    #region Dialog system

    /// <summary>
    /// Dialog codes use the 0x8000 block.
    /// </summary>
    public const int StartDialogSay = 0x8001;

    public const int DialogsVisibilityChanged = 0x8002;
    public const int DialogsVisibilityUpdate = 0x8003;


	#endregion

	#region Localization system

    /// <summary>
    /// 0x10001 has one more hex digit than ButtonClick 0x1001, so the two are distinct values.
    /// </summary>
    public const int LanguageChanged = 0x10001;

	#endregion



    #region Global

    /// <summary>
    /// Global codes start at 0x12003 here; 0x12001 and 0x12002 are not assigned in this class.
    /// </summary>
    public const int ActionQueueUpdate = 0x12003;
	public const int SceneLoaded = 0x12004;
	public const int LastProfileDeleted = 0x12005;

	public const int AppFocusOff = 0x12006;
	public const int AppFocusOn = 0x12007;
	public const int EventObjectTrigger = 0x12008;
	public const int EventObjectTrigger2 = 0x12009;

	/// <summary>
	/// Raised by AnalyticsManager every 0.5 seconds during a level, carrying the current
	/// LevelAnalyticsData.
	/// </summary>
	public const int AnalyticsUpdate = 0x13001;
	
	#endregion
	

    #region Training

    /// <summary>
    /// Training codes use the 0x15000 block and continue from 0x16001.
    /// </summary>
    public const int BeforeTraining = 0x15001;
    public const int AfterSlideTraining = 0x15002;
    public const int CloseTraining = 0x15003;

    public const int TrainingVisibilityChanged = 0x15004;
    public const int TrainingVisibilityUpdate = 0x15005;

    public const int DisableHintsButton = 0x15006;

    public const int TutorialStart = 0x15007;
    public const int GuideShown = 0x15008;

    public const int QuitTutorial = 0x16001;

    public const int StartLevelDialogClose = 0x16002;

    public const int RefreshMapButton = 0x16003;

    #endregion


    #region Gameplay

    /// <summary>
    /// Gameplay codes use the 0x17000 block, from 0x17001 through 0x17012.
    /// </summary>
    public const int RecieveExperience = 0x17001;

    public const int ComicsPieceCollected = 0x17002;
    public const int PuzzleCollected = 0x17003;
    public const int PuzzleHint = 0x17004;
    public const int OnComicsChanged = 0x17005;
    public const int StillObjectInitialized = 0x17006;
    public const int CharacterInitialized = 0x17007;
	
	/// <summary>
	/// Listed before 0x17008 and 0x17009 but numbered after them; following 0x17009 it skips
	/// 0x1700A to 0x1700F.
	/// </summary>
	public const int PuzzleSave = 0x17010;
	public const int OnAdditionalSaved = 0x17008;
	public const int AchievementReceived = 0x17009;
	public const int PuzzleCollectedEntirePiece = 0x17011;
	public const int ComicsLoadPopUp = 0x17012;

	#endregion
	
	#region Constructions

	/// <summary>
	/// Construction codes use the 0x44000 block.
	/// </summary>
	public const int UpdateConstruction = 0x44001;
	public const int UpdateBaseAfterDebuff = 0x44002;

    #endregion

    #region Map

    /// <summary>
    /// Map codes use the 0x45000 block.
    /// </summary>
    public const int OnMapSceneLoaded = 0x45001;

    #endregion


}
