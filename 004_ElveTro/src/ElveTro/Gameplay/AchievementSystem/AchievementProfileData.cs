/*
 * The persistent "Achievements" profile section: collected achievement indices plus cumulative
 * counters that AchievementSystem increments and AchievementItemController reads for progress
 * text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay.AchievementSystem
{
	public class AchievementProfileData : IProfileData
	{
		public string ModuleName
		{
			get { return "Achievements"; }
			// The setter ignores its value, so the module name is always "Achievements".
			set { }
		}

		[JsonProperty]
		public List<int> collected = new List<int>();
		[JsonProperty]
		public bool clicksCompleted;

		// target count
		[JsonProperty]
		public int collectCandiesCount;

		[JsonProperty]
		public int collectResourcesCount;

		[JsonProperty]
		public int improvedCount;

		[JsonProperty]
		public int repairedCount;

		[JsonProperty]
		public int removeChainsCount;

		[JsonProperty]
		public int imaginationCountFromBook;

		[JsonProperty]
		public int woodCountFromTree;

		[JsonProperty]
		public int coinsCountFromChest;

		[JsonProperty]
		public int spendCoinsCount;

		[JsonProperty]
		public int spendImaginationCount;

		[JsonProperty]
		public int giveImaginationCount;

		[JsonProperty]
		public int giveCoinsCount;

		[JsonProperty]
		public int giveCandiesCount;

		[JsonProperty]
		public int giveWoodCount;

		[JsonProperty]
		public int picturesPaintedCount;
	}
}
