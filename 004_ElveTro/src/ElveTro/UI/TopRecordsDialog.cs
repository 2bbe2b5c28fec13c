/*
 * Displays a high-score table of all profiles, paged by category. Category 0 ranks profiles by
 * total experience score and shows summed best times. Category k, from 1 to the level count, ranks
 * by the score on the k-th level in LevelSettings and lists profiles without a result there
 * afterwards. The left and right buttons step through the categories with wraparound, and each
 * step rebuilds the rows through PrepareData and writes them into the fixed record slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;
using ElveTro.Extensions;
using ElveTro.Gameplay.ExperienceSystem;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;

namespace ElveTro.UI
{
	public class TopRecordsDialog : UIDialog
	{
		[SerializeField]
		private RecordItem[] recordItems;
		[SerializeField]
		private Text categoryHeader;
		[SerializeField]
		private Button left;
		[SerializeField]
		private Button right;

		private int currentCategory;

		/// <summary>
		/// Number of levels; valid categories run from 0 to this value inclusive, one more than the
		/// level count.
		/// </summary>
		private int maxLevelCount;

		public override string DialogId { get => "TopRecordsDialog"; }

		private void Awake()
		{
			left.onClick.AddListener(() =>
			{
				EM.Trigger(EventTypes.ButtonBackClick);
				// Wraps from category 0 to the last level; with 5 levels, left from 0 goes to 5.
				if (currentCategory - 1 >= 0)
				{
					--currentCategory;
				}
				else
				{
					currentCategory = maxLevelCount;
				}
				UpdateData(PrepareData(currentCategory), currentCategory);
			});
			right.onClick.AddListener(() =>
			{
				EM.Trigger(EventTypes.ButtonNextClick);
				// Right from the last level returns to the total-score category 0.
				if (currentCategory + 1 <= maxLevelCount)
				{
					++currentCategory;
				}
				else
				{
					currentCategory = 0;
				}
				UpdateData(PrepareData(currentCategory), currentCategory);
			});
		}

		protected override void Start()
		{
			base.Start();
			LevelSettings levelSettings = SGContainer.Get<LevelSettings>();
			maxLevelCount = levelSettings.LevelDatas.Count;
		}

		private List<string[]> PrepareData(int category)
		{
			List<string[]> res = new List<string[]>();
			// Each row is {profile name, formatted time, score}; level results and experience are
			// matched by profile name.
			var profileLevelResults = Common.Profile.ProfileManager.GetProfiles().Select(x => new KeyValuePair<string, LevelProfileData>(x.ProfileName, x.GetProfileData<LevelProfileData>()));
			var profileExperiences = Common.Profile.ProfileManager.GetProfiles().Select(x => new KeyValuePair<string, ExperienceProfileData>(x.ProfileName, x.GetProfileData<ExperienceProfileData>()));
			LevelSettings levelSettings = SGContainer.Get<LevelSettings>();

			if (category == 0)
			{
				var sortedProfiles = profileExperiences.OrderBy(x => x.Value.mainScore);
				// An ascending sort that is then reversed puts the highest score first.
				foreach (var srt in sortedProfiles.Reverse())
				{
					var level_res = profileLevelResults.FirstOrDefault(x => x.Key == srt.Key);
					var exp = srt.Value.mainScore.ToString();
					var time = "---";
					if (level_res.Value != null)
					{
						time = level_res.Value.LevelResults.Sum(x => x.bestTime).SecondsToFormat();
					}
					
					res.Add(new string[] { srt.Key, time, exp });
				}
			}
			else
			{
				// Level categories are 1-based, so category 1 reads LevelDatas[0].
				var levelKey = levelSettings.LevelDatas[category - 1].key;
				var sortedProfileExperiences = profileExperiences.Where(x => x.Value.levelsExp != null).Select(x => new KeyValuePair<string, LevelExperience>(x.Key, x.Value.levelsExp.FirstOrDefault(y => y.levelKey == levelKey)))
					.Where(x => x.Value != null).OrderBy(x => x.Value.score);
				var sortedByScore = sortedProfileExperiences.Reverse();

				foreach (var profileExp in sortedByScore)
				{
					var levelRes = profileLevelResults.FirstOrDefault(x => x.Key == profileExp.Key);
					var levelResult = levelRes.Value.LevelResults.FirstOrDefault(x => x.levelKey == levelKey);
					var time = "---";
					if (levelResult != null)
					{
						time = levelResult.bestTime.SecondsToFormat();
					}

					res.Add(new string[] { profileExp.Key, time, profileExp.Value.score.ToString() });
				}
				// Profiles with no experience entry for this level are appended with placeholders
				// after the ranked rows.
				var profilesWithoutRes = profileExperiences.Where(x => !sortedByScore.Any(y => y.Key == x.Key));
				foreach (var item in profilesWithoutRes)
				{
					res.Add(new string[] { item.Key, "---", "---" });
				}
			}

			return res;
		}

		private void UpdateData(List<string[]> data, int category)
		{
			if (category == 0)
			{
				categoryHeader.text = string.Format(Localization.Get("TOTAL_SCORE"));
			}
			else
			{
				LevelSettings levelSettings = SGContainer.Get<LevelSettings>();
				categoryHeader.text = string.Format(Localization.Get("LEVEL_SCORE"), category);
			}

			int i = 0;
			// Rows beyond the record item slots are not shown.
			for (; i < data.Count && i < recordItems.Length; i++)
			{
				recordItems[i].Init(data[i][0], data[i][1], data[i][2]);
			}
			// Leftover slots get placeholders, so rows from an earlier category do not remain.
			if (recordItems.Length > data.Count)
			{
				for (; i < recordItems.Length; i++)
				{
					recordItems[i].Init("---", "---", "---");
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Each opening starts from the total-score category.
			currentCategory = 0;
			UpdateData(PrepareData(0), 0);
		}
	}
}
