/*
 * Turns gameplay events into persistent counters and achievement awards. Awake subscribes handlers
 * for level, object-use, magic and puzzle events, and OnDestroy removes them. The handlers
 * increment fields of AchievementProfileData and MagicStatistics, and call GiveAchievments when a
 * threshold is reached. GiveAchievments records the award for the current level and raises
 * NewAchievement for the in-level pop-up. GiveMenuAchievments goes straight to the menu pop-up.
 * Two flags, set by magic start events and cleared by end events, decide whether object use and
 * action-queue updates count toward the give-up and marathon achievements.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Gameplay.MagicSystem.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Puzzle;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

namespace ElveTro.Gameplay.AchievementSystem
{
	public class AchievementSystem : UpdateBehaviour
	{
		/// <summary>
		/// Stays null until the first award of a level and is sent as the AchievementLevelResult
		/// payload, so that payload is null when nothing was awarded.
		/// </summary>
		List<int> achievementsInLevel = null;
		bool isGiveUpMagic = false;
		bool isSpeedUpMagic = false;

		/// <summary>
		/// Exact object ids counted as chain removals. Matching is by whole id, unlike the
		/// substring checks used for repairs and improvements.
		/// </summary>
		List<string> chainIds = new List<string>()
		{
			"obstacle_chains_big",
			"obstacle_chains_small",
			"obstacle_chains_big_2",
			"obstacle_chains_small_2",
		};

		AchievementProfileData achievementsStatistics = null;
		/// <summary>
		/// Not persisted, so it restarts from zero each session; only clicksCompleted is saved.
		/// </summary>
		int clickCount = 0;


		#region Startup
		private void Awake()
		{
			EM.StartListening(EventTypes.StartLevel, OnStartLevel);
			EM.StartListening(InteractableMechanicEventTypes.EndUsing, OnObjectEndUsing);
			EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);

			EM.StartListening(MagicEventTypes.StartUsing, OnMagicStartUsing);
			EM.StartListening(MagicEventTypes.EndUsing, OnMagicEndUsing);

			EM.StartListening(EventTypes.PuzzleCollected, OnPuzzleCollected);
			EM.StartListening(EventTypes.PuzzleCollectedEntirePiece, OnPuzzleCollectedEntirePiece);

			EM.StartListening(EventTypes.ActionQueueUpdate, OnActionQueueUpdate);
			EM.StartListening(MagicEventTypes.StartUsingByInvoker, OnMagicStartUsingByInvoker);
			EM.StartListening(MagicEventTypes.EndUsingByInvoker, OnMagicEndUsingByInvoker);
		}


		/// <summary>
		/// Each subscription in Awake is removed here, so the handlers no longer run after this
		/// object is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			EM.StopListening(EventTypes.StartLevel, OnStartLevel);
			EM.StopListening(InteractableMechanicEventTypes.EndUsing, OnObjectEndUsing);
			EM.StopListening(LevelResultEventTypes.LevelResult, OnLevelResult);

			EM.StopListening(MagicEventTypes.StartUsing, OnMagicStartUsing);
			EM.StopListening(MagicEventTypes.EndUsing, OnMagicEndUsing);

			EM.StopListening(EventTypes.PuzzleCollected, OnPuzzleCollected);
			EM.StopListening(EventTypes.PuzzleCollectedEntirePiece, OnPuzzleCollectedEntirePiece);

			EM.StopListening(EventTypes.ActionQueueUpdate, OnActionQueueUpdate);
			EM.StopListening(MagicEventTypes.StartUsingByInvoker, OnMagicStartUsingByInvoker);
			EM.StopListening(MagicEventTypes.EndUsingByInvoker, OnMagicEndUsingByInvoker);
		}


		public override void OnStart()
		{
			achievementsStatistics = ProfileManager.GetProfileData<AchievementProfileData>();
		}
		#endregion

		
		/// <summary>
		/// Nothing is counted until OnStart has loaded the profile. After that, each left-button
		/// press counts once, and the 150th awards a_bee.
		/// </summary>
		public override void OnUpdate(float deltaTime)
		{
			if (achievementsStatistics == null)
				return;

			if (!achievementsStatistics.clicksCompleted && Input.GetMouseButtonDown(0))
			{
				clickCount++;
				if (clickCount >= 150)
				{
					GiveAchievments((int)AchievenentTypes.a_bee);
					achievementsStatistics.clicksCompleted = true;
				}
			}
		}


		/// <summary>
		/// Awards an in-level achievement once. It records the index for the level result and
		/// queues the pop-up through NewAchievement. A repeated index does nothing.
		/// </summary>
		void GiveAchievments(int index)
		{
			// The profile is fetched again, so awards work even if called before OnStart.
			achievementsStatistics = ProfileManager.GetProfileData<AchievementProfileData>();
			if (achievementsStatistics.collected.Contains(index))
				return;

			// Created lazily and dropped when a level starts, so the AchievementLevelResult list holds
			// only this level's indices.
			if (achievementsInLevel == null)
				achievementsInLevel = new List<int>();

			achievementsInLevel.Add(index);
			achievementsStatistics.collected.Add(index);

			EM.Trigger(AchievementEventTypes.NewAchievement, index);
		}

		
		/// <summary>
		/// Marks the achievement collected and hands it to AchievementMenuPopup directly. It
		/// neither adds to the level list nor raises NewAchievement.
		/// </summary>
		void GiveMenuAchievments(int index)
		{
			achievementsStatistics = ProfileManager.GetProfileData<AchievementProfileData>();
			if (achievementsStatistics.collected.Contains(index))
				return;

			achievementsStatistics.collected.Add(index);
			UIManager.GetController<UI.AchievementMenuPopup>().OnNewAchievment(index);
		}


		#region Level
		/// <summary>
		/// The level list is reset before a_start is given, so a first-time a_start belongs to this
		/// level's result. The magic flags are also cleared here for the new level.
		/// </summary>
		void OnStartLevel()
		{
			achievementsInLevel = null;
			GiveAchievments((int)AchievenentTypes.a_start);

			isGiveUpMagic = false;
			isSpeedUpMagic = false;
		}

		
		/// <summary>
		/// The three-star thresholds are cumulative. For example, 25 qualifying "LVL-" levels
		/// awards a_5_levels and a_20gold_levels but not a_40gold_levels. Repeats on later levels
		/// are ignored by GiveAchievments.
		/// </summary>
		void OnEndLevel()
		{
			var statistics = ProfileManager.GetProfileData<LevelProfileData>();

			var count = statistics.Find(x => x.levelKey.Contains("LVL-") && x.stars == 3).Count();
			if (count >= 5)
			{
				GiveAchievments((int)AchievenentTypes.a_5_levels);
			}
			if (count >= 20)
			{
				GiveAchievments((int)AchievenentTypes.a_20gold_levels);
			}
			if (count >= 40)
			{
				GiveAchievments((int)AchievenentTypes.a_40gold_levels);
			}

			var completedChapter3 = statistics.Find(x => (x.levelKey.Contains("LVL_B") || x.levelKey.Contains("LVL_P")) && x.stars == 3).Count();

			// Awarded only when the completed count equals exactly 52.
			if (statistics.CompleteLevelsCount == (33 + 19))
			{
				GiveAchievments((int)AchievenentTypes.a_game_finished);
			}
		}
		
		
		/// <summary>
		/// a_level_replay needs a previous result with stars, improved to three. For example, 2→3
		/// awards it, but 0→3 and 3→3 do not.
		/// </summary>
		void OnLevelResult(object data)
		{
			LevelResult result = (LevelResult)data;
			var level = LoadManager.CurrentLevel;
			if (result != null)
			{
				if (result.previousStars != 0)
				{
					if (result.previousStars < result.stars)
					{
						if (result.stars == 3)
						{
							GiveAchievments((int)AchievenentTypes.a_level_replay);
						}
					}
				}
			}

			// The level's achievement checks must run before AchievementLevelResult is triggered, so
			// that it carries their indices.
			OnEndLevel();
			// OnEndLevel runs first so that its awards are already in achievementsInLevel when
			// this is triggered.
			EM.Trigger(AchievementEventTypes.AchievementLevelResult, achievementsInLevel);
		}
		#endregion


		#region Magic
		/// <summary>
		/// Only counts while the speed-up magic is active. The payload is the character list, and
		/// the award needs more than two busy "worker" characters plus at least one busy
		/// "elf_alice".
		/// </summary>
		void OnActionQueueUpdate(object data)
		{
			// The collected check skips the list scans once a_marathon is owned.
			if (isSpeedUpMagic && !ProfileManager.GetProfileData<AchievementProfileData>().collected.Contains((int)AchievenentTypes.a_marathon))
			{
				var list = (List<Character>)data;
				var peopleCount = list.Where(x => x.ObjectId == "worker").Where(x => !x.IsFree).Count();
				if (peopleCount > 2)
				{
					var elfCount = list.Where(x => x.ObjectId == "elf_alice").Where(x => !x.IsFree).Count();
					{
						if (elfCount > 0)
						{
							GiveAchievments((int)AchievenentTypes.a_marathon);
						}
					}
				}
			}
		}


		/// <summary>
		/// Each counter is guarded by its target, so it stops changing once reached, and
		/// GiveAchievments fires on the step that crosses it.
		/// </summary>
		void OnMagicStartUsing(object data)
		{
			var statistics = ProfileManager.GetProfileData<MagicStatistics>();
			var id = ((MagicData)data).Id; 
			// The counter stops at 300, on this path and on the invoker path below.
			if (statistics.magicUseCount < 300)
			{
				statistics.magicUseCount++;
				if (statistics.magicUseCount >= 300)
				{
					GiveAchievments((int)AchievenentTypes.a_300_magic);
				}
			}
			if (statistics.magicFreezeCount < 50)
			{
				if(id == "MagicTimeFreeze")
				{
					statistics.magicFreezeCount++;
					if (statistics.magicFreezeCount >= 50)
					{
						GiveAchievments((int)AchievenentTypes.a_50_frozen_time);
					}
				}
			}
			// Distinct magic ids are collected until ten. On Easy complexity, reaching nine
			// distinct ids adds "MagicTimeFreeze" as the tenth entry, so a_great_mage is then
			// given at nine.
			if (statistics.usedMagics.Count < 10)
			{
				var gameStarts = ProfileManager.GetProfileData<GameplayProfileData>();
				if (!statistics.usedMagics.Contains(id))
				{
					statistics.usedMagics.Add(id);
				}
				if(statistics.usedMagics.Count == 9)
				{
					if(gameStarts.levelComplexity == LevelComplexity.Easy)
					{
						statistics.usedMagics.Add("MagicTimeFreeze");
					}
				}
				if (statistics.usedMagics.Count == 10)
				{
					GiveAchievments((int)AchievenentTypes.a_great_mage);
				}
			}

			if(statistics.magicCandiesGenerationCount < 25)
			{
				if(id == "MagicGenerateObjectCandy" || id == "MagicAddResourcesCandy")
				{
					statistics.magicCandiesGenerationCount++;
				}
			}

			// Both flags are overwritten on every start, so starting any other magic clears them.
			isGiveUpMagic = id == "MagicUpGives";
			isSpeedUpMagic = id == "MagicSpeedUp";
		}
		
		
		/// <summary>
		/// Invoker starts raise only the flag for their own id and leave the other flag unchanged.
		/// Of the counters, they increment only magicUseCount; freeze and used-magic tracking
		/// happen only in OnMagicStartUsing.
		/// </summary>
		void OnMagicStartUsingByInvoker(object data)
		{
			string id = (string)data;
			if(id == "MagicUpGives")
			{
				isGiveUpMagic = true;
			}
			else if(id == "MagicSpeedUp")
			{
				isSpeedUpMagic = true;
			}

			var statistics = ProfileManager.GetProfileData<MagicStatistics>();
			if (statistics.magicUseCount < 300)
			{
				statistics.magicUseCount++;
				if (statistics.magicUseCount >= 300)
				{
					GiveAchievments((int)AchievenentTypes.a_300_magic);
				}
			}
		}
		
		
		void OnMagicEndUsingByInvoker(object data)
		{
			string id = (string)data;
			if(id == "MagicUpGives")
			{
				isGiveUpMagic = false;
			}
			else if(id == "MagicSpeedUp")
			{
				isSpeedUpMagic = false;
			}
		}


		/// <summary>
		/// Clears both flags, whichever magic ended.
		/// </summary>
		void OnMagicEndUsing(object data)
		{
			isSpeedUpMagic = false;
			isGiveUpMagic = false;
		}
		#endregion


		#region Puzzle
		/// <summary>
		/// Awards a_junior_collector once the profile holds at least 28 collected pieces.
		/// </summary>
		void OnPuzzleCollected()
		{
			var pieceProfile = ProfileManager.GetProfileData<PuzzleProfileSettings>();
			if(pieceProfile.collectPieces.Count >= 28)
			{
				GiveAchievments((int)AchievenentTypes.a_junior_collector);
			}
		}
		
		void OnPuzzleCollectedEntirePiece()
		{
		}

		void OnPuzzleAssembled()
		{
			GiveMenuAchievments((int)AchievenentTypes.a_senior_collector);
		}

		void OnAllComicsPainted()
		{
			GiveMenuAchievments((int)AchievenentTypes.a_artist);
		}
		#endregion

		/// <summary>
		/// Reads the object's take and give resource maps. A missing value or a value of another
		/// type becomes null, which the hasTake and hasGive flags treat as empty.
		/// </summary>
		void OnObjectEndUsing(object data)
		{
			var controller = (ObjectControl)data;

			var take = controller.Params["Take Resources"] as ObjectResources;
			var give = controller.Params["Give Resources"] as ObjectResources;

			bool hasTake = take != null && take.Count > 0;
			bool hasGive = give != null && give.Count > 0;

			var magicStatistics = ProfileManager.GetProfileData<MagicStatistics>();
			var statistics = ProfileManager.GetProfileData<AchievementProfileData>();

			// Counts only while the give-up magic is active, and adds the sum of every given
			// resource. For example, giving 3 wood and 2 gold adds 5.
			if (isGiveUpMagic)
			{
				if(magicStatistics.magicGiveupResourcesCount < 30)
				{
					if (hasGive)
					{
						magicStatistics.magicGiveupResourcesCount += give.Values.Sum();
						if(magicStatistics.magicGiveupResourcesCount >= 30)
						{
							GiveAchievments((int)AchievenentTypes.a_30_resources);
						}
					}
				}
			}
			if(statistics.collectResourcesCount < 1500)
			{
				if (hasGive)
				{
					statistics.collectResourcesCount += give.Values.Sum();
					if (statistics.collectResourcesCount >= 1500)
					{
						GiveAchievments((int)AchievenentTypes.a_1500_resources);
					}
				}
			}

			if(statistics.spendImaginationCount < 500)
			{
				// Spent imagination is read from the "fish" resource key and spent coins from
				// "gold".
				if (hasTake && take.TryGetValue("fish", out var manaSpend))
				{
					statistics.spendImaginationCount += manaSpend;
					if (statistics.spendImaginationCount >= 500)
					{
						GiveAchievments((int)AchievenentTypes.a_minus500_imagination);
					}
				}
			}

			if(statistics.spendCoinsCount < 500)
			{
				if (hasTake && take.TryGetValue("gold", out var goldSpend))
				{
					statistics.spendCoinsCount += goldSpend;
					if (statistics.spendCoinsCount >= 500)
					{
						GiveAchievments((int)AchievenentTypes.a_minus500_coins);
					}
				}
			}

			if (statistics.repairedCount < 100)
			{
				// Repairs and improvements match substrings of the object id, so any id containing
				// "ruined", "broken", "base" and so on counts.
				if (controller.ObjectId.Contains("ruined") || controller.ObjectId.Contains("broken") || controller.ObjectId.Contains("unfinished_building"))
				{
					statistics.repairedCount++;
					if (statistics.repairedCount >= 100)
					{
						GiveAchievments((int)AchievenentTypes.a_100_repaired);
					}
				}
			}

			if (statistics.improvedCount < 100)
			{
				if (controller.ObjectId.Contains("factory") || controller.ObjectId.Contains("base") || controller.ObjectId.Contains("bed"))
				{
					statistics.improvedCount++;
					if (statistics.improvedCount >= 100)
					{
						GiveAchievments((int)AchievenentTypes.a_100_improved);
					}
				}
			}

			if(statistics.removeChainsCount < 50)
			{
				if (chainIds.Contains(controller.ObjectId))
				{
					statistics.removeChainsCount++;
					if(statistics.removeChainsCount >= 50)
					{
						GiveAchievments((int)AchievenentTypes.a_150_chains);
					}
				}
			}

			// give
			if (hasGive && give.TryGetValue("fish", out var imagination))
			{
				statistics.giveImaginationCount += imagination;
				if(statistics.giveImaginationCount >=  500)
				{
					GiveAchievments((int)AchievenentTypes.a_plus500_imagination);
				}
			}
			if (hasGive && give.TryGetValue("gold", out var coins))
			{
				statistics.giveCoinsCount += coins;

				// Gold from "exchange_chest" counts toward both giveCoinsCount and
				// coinsCountFromChest.
				if (statistics.coinsCountFromChest < 150)
				{
					if (controller.ObjectId == "exchange_chest")
					{
						statistics.coinsCountFromChest += coins;
						if (statistics.coinsCountFromChest >= 150)
						{
							GiveAchievments((int)AchievenentTypes.a_chest);
						}
					}
				}

				if (statistics.giveCoinsCount >= 500)
				{
					GiveAchievments((int)AchievenentTypes.a_plus500_coins);
				}
			}
			if (hasGive && give.TryGetValue("mana", out var magic))
			{
				// The "mana" key feeds imaginationCountFromBook, which is separate from the "fish"
				// key used for giveImaginationCount.
				statistics.imaginationCountFromBook += magic;
				if (statistics.imaginationCountFromBook >= 150)
				{
					GiveAchievments((int)AchievenentTypes.a_magic_book);
				}
			}
			if (hasGive && give.TryGetValue("food", out var food))
			{
				statistics.giveCandiesCount += food;
				if (statistics.giveCandiesCount >= 100)
				{
					GiveAchievments((int)AchievenentTypes.a_100_candy_magic);
				}

				// One candy counter drives two tiers. A single large gift can cross both
				// thresholds at once and award both.
				if (statistics.giveCandiesCount >= 1000)
				{
					GiveAchievments((int)AchievenentTypes.a_1000_candies);
				}
			}
			if (hasGive && give.TryGetValue("wood", out var wood))
			{
				statistics.giveWoodCount += wood;

				if (statistics.giveWoodCount >= 250)
				{
					GiveAchievments((int)AchievenentTypes.a_magic_tree);
				}
				if (statistics.giveWoodCount >= 1000)
				{
					GiveAchievments((int)AchievenentTypes.a_1000_wood);
				}
			}
		}
	}
}
