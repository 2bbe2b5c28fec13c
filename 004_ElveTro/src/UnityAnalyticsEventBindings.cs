/*
 * When Bind runs, it hooks analytics to game events. Level starts, dialog openings, profile
 * creation, settings changes and non-level scene loads each send an AnalyticsManager event. A
 * level start also reads the saved profile. For a level already played or completed, it sends a
 * replay event chosen by the level number in bands of ten.
 */
using UnityEngine;
using ElveTro.Analytics;
using ElveTro.Analytics.Data.Events;
using ElveTro.Base.Profile;
using ElveTro.Common.Bindings;
using ElveTro.Common.Profile;
using ElveTro.Gameplay;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Common.UserSettingsSystem;

public class UnityAnalyticsEventBindings : Binding
{
	public override void Bind()
	{
		EM.StartListening(EventTypes.StartLevel, () =>
		{
			var gameplayModel = ProfileManager.GetProfileData<GameplayProfileData>();
			var currentLevel = LoadManager.CurrentLevel;
			var levelIndex = currentLevel;
			var levelProfile = ProfileManager.GetProfileData<LevelProfileData>();
			var levelData = levelProfile.GetLevelResult(currentLevel);
			// Strips the prefix so only the number remains: "LVL-07" becomes "7" and "LVL-12"
			// becomes "12". Names without "LVL-" are kept whole.
			if (levelIndex.Contains("LVL-"))
			{
				if (levelIndex.Contains("LVL-0"))
				{
					levelIndex = levelIndex.Replace("LVL-0", "");
				}
				else if (levelIndex.Contains("LVL-"))
				{
					levelIndex = levelIndex.Replace("LVL-", "");
				}
			}

			// The start event is sent on every level start, whatever the level's history.
			AnalyticsManager.SendEvent(new StartLevelEventData
			{
				levelIndex = levelIndex,
				complexity = gameplayModel.levelComplexity
			});
			if (levelData != null)
			{
				// A replay event is sent only for a level with at least one earlier play or
				// completion.
				if (levelData.completeCount != 0 || levelData.playedCount != 0)
				{
					try
					{
						// Non-numeric names make int.Parse throw, which the catch below logs; "7"
						// parses to 7 and picks the 1–10 event.
						var index = int.Parse(levelIndex);
						if (index < 0)
						{
							return;
						}
	
						// Index 0 also falls in the first band, and index 61 or higher sends no
						// replay event. playedCount + 1 counts the current play.
						if (index < 11)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL1_10
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
						else if (index < 21)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL11_20
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
						else if (index < 31)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL21_30
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
						else if (index < 41)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL31_40
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
						else if (index < 51)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL41_50
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
						else if (index < 61)
						{
							AnalyticsManager.SendEvent(new ReplayLevelEventDataLVL51_60
							{
								levelIndex = levelIndex,
								complexity = gameplayModel.levelComplexity,
								bestStars = levelData.stars,
								bestTime = levelData.bestTime,
								playedCount = levelData.playedCount + 1,
								completeCount = levelData.completeCount
							});
						}
                    }
					catch
					{
						Debug.Log("Invalid level index: " + levelIndex);
					}
				}
			}
		});
		EM.StartListening(UIEventTypes.OpenDialog, (data) =>
		{
			// The dialog event's payload is the dialog name as a string; a payload of another type
			// makes the cast throw.
			var dialogName = (string) data;
			AnalyticsManager.SendEvent(new OpenDialogEventData
			{
				dialogName = dialogName
			});
		});
		EM.StartListening(ProfileEventTypes.ProfileCreated, (data) =>
		{
			// The payload is the profile count as an int.
			var amountProfile = (int) data;
			AnalyticsManager.SendEvent(new ProfileCreatedEventData
			{
				profileCount = amountProfile
			});
		});

		EM.StartListening(UserSettingsEventTypes.Changed, () =>
		{
			// Reports a full snapshot of the settings after any change. maxPerformance is filled
			// from isLowQuality.
			var gameplayModeModel = ProfileManager.GetProfileData<GameplayProfileData>();
			var audioProfileData = ProfileManager.GetProfileData<AudioProfileData>();
			var qualityProfileData = ProfileManager.GetProfileData<QualityProfileData>();
			var settings = ProfileManager.GetProfileData<CommonSettings>();

			AnalyticsManager.SendEvent(new ChangeSettingsEventData
			{
				soundsVolume = audioProfileData.soundsVolume,
				musicVolume = audioProfileData.musicVolume,
				fullScreen = settings.fullScreen,
				hints = settings.hints,
				systemCursor = settings.systemCursor,
				maxPerformance = qualityProfileData.isLowQuality,
				language = settings.language
			});
		});

		EM.StartListening(EventTypes.SceneLoaded, (data) =>
		{
			// Any scene name containing "LVL" is skipped, since level starts are reported through
			// StartLevel.
			if (!((string)data).Contains("LVL"))
			{
				AnalyticsManager.SendEvent(new LoadSceneEventData
				{
					name = (string)data
				});
			}
		});
	}
}
