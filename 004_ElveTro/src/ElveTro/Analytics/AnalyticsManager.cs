/*
 * Gathers per-level statistics and sends analytics events to each provider in the static providers
 * array. The StartLevel handler starts a fresh LevelAnalyticsData that magic uses, object
 * interactions and left-button presses add to, while UpdateAnalytics, rescheduling itself every
 * 0.5 seconds, samples game time and idle spans. Win and lose handlers send the record as
 * EndLevelEventData; Start sends startup events once a profile exists, and quitting sends an exit
 * event.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using ElveTro.Common.Generic;
using ElveTro.Common.Profile;
using ElveTro.Gameplay;
using ElveTro.Gameplay.GameTimerSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.LoseSystem;
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Analytics.Providers;

namespace ElveTro.Analytics {
	public sealed class AnalyticsManager : SingleObjectInScene<AnalyticsManager> {
		private bool levelIsPlay;
		/// <summary>
		/// Game time from which idle is measured.
		/// </summary>
		private float lastTimeIteration;
		private float dtIteration;
		/// <summary>
		/// Set once an idle span passes DOWNTIME_CONST so downtimeMoreConst rises only once per
		/// span; an interaction or level start clears it.
		/// </summary>
		private bool iterBlock;
		private bool iter2Block;
		private LevelAnalyticsData levelData;

		private static IAnalyticsEventsProvider[] providers = new IAnalyticsEventsProvider[]
		{
			new UnityAnalyticsProvider(),
			new GoogleAnalyticsProvider()
		};

		/// <summary>
		/// A provider that throws is logged by type name and skipped, so the remaining providers
		/// still receive the event.
		/// </summary>
		public static void SendEvent(BaseEventData data) {
			foreach (var provider in providers) {
				try {
					provider.SendEvent(data);
				} catch {
					Debug.LogFormat("Невозможно отправить событие через {0}", provider.GetType().Name);
				}
			}
		}

		protected override void OnInit() {
			EM.StartListening(EventTypes.StartLevel, () => {
				// Removing before adding keeps repeated StartLevel events from attaching
				// OnMagicStartUse more than once.
				EM.StopListening(MagicEventTypes.StartUsing, OnMagicStartUse);
				EM.StartListening(MagicEventTypes.StartUsing, OnMagicStartUse);
				levelIsPlay = true;
				levelData = new LevelAnalyticsData();
				iterBlock = false;
				lastTimeIteration = GameTimerSystem.Time;
				// Resets the idle baseline to the level start so time spent before the level is
				// not counted as downtime; the one sampling loop restarts from here.
				CancelInvoke("UpdateAnalytics");
				UpdateAnalytics();
			});

			EM.StartListening(EventTypes.EndLevel, () => {
				EM.StopListening(MagicEventTypes.StartUsing, OnMagicStartUse);
				levelIsPlay = false;
			});

			EM.StartListening(LevelResultEventTypes.LevelResult, OnWin);
			EM.StartListening(LoseEventTypes.Lose, OnLose);
			EM.StartListening(InteractableMechanicEventTypes.StartUsing, OnClickObject);

			// Starts the sampling loop at init; it keeps running between levels but samples only
			// while levelIsPlay is true.
			UpdateAnalytics();
		}

		private void OnWin(object data) {
			levelIsPlay = false;
			// The cast needs a LevelResult payload; a payload of any other type throws.
			LevelResult resultData = (LevelResult) data;

			SendEvent(new EndLevelEventData {

				levelIndex = SceneManager.GetSceneByName(LoadManager.CurrentLevel).buildIndex.ToString(),

				time = levelData.time,
				magicCount = levelData.magicCount,
				falseClickCount = levelData.falseClickCount,
				maxDowntime = levelData.maxDowntime,

				isWin = true,
				gameStars = resultData.stars
			});
		}

		private void OnLose() {
			levelIsPlay = false;

			SendEvent(new EndLevelEventData {

				levelIndex = SceneManager.GetSceneByName(LoadManager.CurrentLevel).buildIndex.ToString(),

				time = levelData.time,
				magicCount = levelData.magicCount,
				falseClickCount = levelData.falseClickCount,
				maxDowntime = levelData.maxDowntime,

				isWin = false,
				gameStars = 0
			});
		}

		void Start() {
			if (!ProfileManager.HasProfile)
			{
				// Without a profile no startup event is sent.
				return;
			}

			var profileData = ProfileManager.GetProfileData<GameplayProfileData>();
			var commonSettings = ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>();

			SendEvent(new StartGameEventData {
				buildVersion = Application.version,

				complexity = profileData.levelComplexity,

				language = commonSettings.language,
				fullscreenMode = commonSettings.fullScreen,

			});

			SendEvent(new SystemInfoEventData {
				operatingSystem = SystemInfo.operatingSystem,

				memorySize = GetMemorySize(SystemInfo.systemMemorySize),

				processorType = SystemInfo.processorType,
				processorFrequency = GetProcessorFrequency(),
				processorCount = SystemInfo.processorCount,

				graphicsDeviceName = SystemInfo.graphicsDeviceName,
				graphicsMemorySize = GetMemorySize(SystemInfo.graphicsMemorySize),
				shaderLevel = SystemInfo.graphicsShaderLevel,

				resolution = GetResolution()
			});

			SendPublisherEvent();
		}

		/// <summary>
		/// Buckets by width alone, ignoring height: a 1700-pixel width reports 1600x900, and
		/// anything under 800 gets the lowest label.
		/// </summary>
		private static string GetResolution() {
			var width = Screen.width;

			if (width >= 2560) {
				return "2560x1440";
			}

			if (width >= 1920) {
				return "1920x1080";
			}

			if (width >= 1600) {
				return "1600x900";
			}

			if (width >= 1440) {
				return "1440x900";
			}

			if (width >= 1366) {
				return "1366x768";
			}

			if (width >= 1280) {
				return "1280x720";
			}

			if (width >= 1024) {
				return "1024x768";
			}

			if (width >= 800) {
				return "800x600";
			}

			return "640×480";
		}

		/// <summary>
		/// Rounds MHz down to half-GHz steps between 1 and 5: 3300 gives 3, and anything below
		/// 1500, including a reading of 0, gives 1.
		/// </summary>
		private static float GetProcessorFrequency() {
			if (SystemInfo.processorFrequency >= 5000) {
				return 5;
			}

			if (SystemInfo.processorFrequency >= 4500) {
				return 4.5f;
			}

			if (SystemInfo.processorFrequency >= 4000) {
				return 4;
			}

			if (SystemInfo.processorFrequency >= 3500) {
				return 3.5f;
			}

			if (SystemInfo.processorFrequency >= 3000) {
				return 3;
			}

			if (SystemInfo.processorFrequency >= 2500) {
				return 2.5f;
			}

			if (SystemInfo.processorFrequency >= 2000) {
				return 2;
			}

			if (SystemInfo.processorFrequency >= 1500) {
				return 1.5f;
			}

			return 1;
		}

		/// <summary>
		/// Maps megabytes to gigabyte tiers with thresholds in thousands, so 7900 gives 4 and
		/// anything under 1000 gives 0.
		/// </summary>
		private static int GetMemorySize(int input) {
			if (input >= 16000) {
				return 16;
			}

			if (input >= 8000) {
				return 8;
			}

			if (input >= 4000) {
				return 4;
			}

			if (input >= 2000) {
				return 2;
			}

			if (input >= 1000) {
				return 1;
			}

			return 0;
		}

		private static void SendPublisherEvent() {
			// Sent only when LaunchGame.bfg sits in the parent folder of Application.dataPath.
			if (File.Exists(Path.Combine(Directory.GetParent(Application.dataPath).ToString(), "LaunchGame.bfg"))) {
				SendEvent(new BigFishEventData());
			}
		}

		private void OnMagicStartUse(object data) {
			levelData.magicCount++;
		}

		/// <summary>
		/// An interaction restarts the idle measure and re-arms the long-downtime count.
		/// </summary>
		private void OnClickObject(object data) {
			lastTimeIteration = GameTimerSystem.Time;

			levelData.clickCount++;

			iterBlock = false;
			iter2Block = false;
		}

		void Update() {
			if (levelIsPlay) {
				if (Input.GetMouseButtonDown(0)) {
					levelData.falseClickCount++;
				}
			}
		}

		private void UpdateAnalytics() {
			if (levelIsPlay) {
				EM.Trigger(EventTypes.AnalyticsUpdate, levelData);

				var timeNow = GameTimerSystem.Time;

				// While paused the baseline follows the clock, so dt stays 0 and paused time never
				// counts as idle.
				if (GameTimerSystem.IsPaused) {
					lastTimeIteration = timeNow;
				}

				levelData.time = timeNow;

				// Example: last interaction at 12.0, now 18.5: dt is 6.5, above 5, so
				// downtimeMoreConst rises once and maxDowntime becomes 6.5 if that is larger.
				dtIteration = timeNow - lastTimeIteration;

				if (!iterBlock && dtIteration > LevelAnalyticsDataConsts.DOWNTIME_CONST) {
					levelData.downtimeMoreConst++;
					iterBlock = true;
				}

				if (dtIteration > levelData.maxDowntime) {
					levelData.maxDowntime = dtIteration;
				}
			}

			// Rescheduled whether or not a level runs; only the CancelInvoke at level start
			// interrupts the loop.
			Invoke("UpdateAnalytics", 0.5f);
		}

		void OnApplicationQuit() {
			SendEvent(new ExitGameEventData {

			});
		}
	}
}
