/*
 * Shows one achievement as a world sprite and gives it a hover tooltip. OnEnable reads the
 * profile's collected list to decide whether the sprite is dimmed, and takes the matching settings
 * entry by the enum value. OnMouseEnter raises the tooltip with that entry's name, description,
 * icon and a progress string. OnMouseExit restores the alpha and closes the tooltip.
 * GetCollectInfo builds the progress string from the persistent achievement and magic counters
 * that AchievementSystem raises.
 */
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.AchievementSystem.UI;
using ElveTro.Gameplay.MagicSystem.Profile;
using ElveTro.UI;

namespace ElveTro.Gameplay.AchievementSystem
{
	public class AchievementItemController : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Alpha for an achievement that is not yet collected; OnEnable and OnMouseExit both apply
		/// it.
		/// </summary>
		const float disabledAlpha = 0.5f;
		const float hoveredAlpha = 0.5f;

		[SerializeField]
		public AchievenentTypes achievementType;

		[SerializeField]
		private SpriteRenderer spriteRenderer;

		bool isDisabled;
		AchievementData data;

		/// <summary>
		/// Filled in OnEnable for viewing in the Inspector only; the tooltip builds its own
		/// progress string.
		/// </summary>
		[SerializeField, ReadOnlyInInspector] string count;
		[SerializeField] bool blockIfMinimapVisible;

		#endregion


		private void OnEnable()
		{
			var profile = ProfileManager.GetProfileData<AchievementProfileData>();
			// The collected list stores enum values cast to int, so membership here means the
			// achievement was awarded.
			isDisabled = !profile.collected.Contains((int)achievementType);

			var settings = SGContainer.Get<AchievementSettings>();
			// The settings list is indexed by the enum value, so its order must match
			// AchievenentTypes.
			data = settings.Achievements[(int)achievementType];

			var color = spriteRenderer.color;
			color.a = isDisabled ? disabledAlpha : 1f;
			spriteRenderer.color = color;

			// Computed once per enable, so this field does not follow counters that change while
			// the object stays enabled.
			count = GetCollectInfo(achievementType);
        }


		private void OnMouseEnter()
		{
			// Each of these checks leaves both the alpha and the tooltip unchanged, so hovering
			// through UI, an open dialog or a blocked map has no effect.
			if (UIManager.IsPointerOverUIObject())
				return;
			if (UIManager.IsUIDialogVisible)
				return;
			if (UIManager.IsBlockedOnMap)
				return;


			var color = spriteRenderer.color;
			color.a = hoveredAlpha;
			spriteRenderer.color = color;

			var controller = UIManager.GetController<AchievementTooltip>();

			// The tooltip is anchored at the sprite, with its offset point one world unit above
			// it. An uncollected achievement shows its "-off" icon.
			controller.ShowByWorld(
				new AchievementTooltip.Data
				{
					transformData = new TooltipTransformData
					{
						centerPosition = transform.position,
						offsetPosition = transform.position + Vector3.up
					},
					name = data.Name,
					description = data.Description,
					icon = isDisabled ? data.disabledIcon : data.icon,
					collectDescription = GetCollectInfo(achievementType)
				});
		}


		/// <summary>
		/// Runs even when OnMouseEnter returned early, so the tooltip is deactivated whether or not
		/// it was shown.
		/// </summary>
		private void OnMouseExit()
		{
			var color = spriteRenderer.color;
			if (isDisabled)
			{
				color.a = disabledAlpha;
			}
			else
			{
				color.a = 1;
			}
			spriteRenderer.color = color;

			var controller = UIManager.GetController<AchievementTooltip>();
			controller.Deactivate();
		}


		/// <summary>
		/// Builds "current/target", with the counter clamped to the target. For example, a
		/// repairedCount of 137 gives "100/100". Types with no case here return an empty string.
		/// Some achievements share a counter with different targets: giveWoodCount serves 250 and
		/// 1000, and giveCandiesCount serves 100 and 1000.
		/// </summary>
		static string GetCollectInfo(AchievenentTypes achivementType)
		{
			var statistics = ProfileManager.GetProfileData<AchievementProfileData>();
			var magicStatistics = ProfileManager.GetProfileData<MagicStatistics>();

			switch (achivementType)
			{
				case AchievenentTypes.a_100_improved:
					return $"{Mathf.Clamp(statistics.improvedCount, 0, 100)}/100";
				case AchievenentTypes.a_magic_book:
					return $"{Mathf.Clamp(statistics.imaginationCountFromBook, 0, 150)}/150";
				case AchievenentTypes.a_100_repaired:
					return $"{Mathf.Clamp(statistics.repairedCount, 0, 100)}/100";
				case AchievenentTypes.a_150_chains:
					return $"{Mathf.Clamp(statistics.removeChainsCount, 0, 50)}/50";
				case AchievenentTypes.a_magic_tree:
					return $"{Mathf.Clamp(statistics.giveWoodCount, 0, 250)}/250";
				case AchievenentTypes.a_plus500_imagination:
					return $"{Mathf.Clamp(statistics.giveImaginationCount, 0, 500)}/500";
				case AchievenentTypes.a_minus500_imagination:
					return $"{Mathf.Clamp(statistics.spendImaginationCount, 0, 500)}/500";
				case AchievenentTypes.a_plus500_coins:
					return $"{Mathf.Clamp(statistics.giveCoinsCount, 0, 500)}/500";
				case AchievenentTypes.a_minus500_coins:
					return $"{Mathf.Clamp(statistics.spendCoinsCount, 0, 500)}/500";
				case AchievenentTypes.a_1500_resources:
					return $"{Mathf.Clamp(statistics.collectResourcesCount, 0, 1500)}/1500";
				case AchievenentTypes.a_30_resources:
					// These three cases read MagicStatistics rather than the achievement profile.
					return $"{Mathf.Clamp(magicStatistics.magicGiveupResourcesCount, 0, 30)}/30";
				case AchievenentTypes.a_great_mage:
					// Counts the ids in the used-magic list that AchievementSystem fills, out of
					// 10.
					return $"{Mathf.Clamp(magicStatistics.usedMagics.Count, 0, 10)}/10";
				case AchievenentTypes.a_50_frozen_time:
					return $"{Mathf.Clamp(magicStatistics.magicFreezeCount, 0, 50)}/50";
				case AchievenentTypes.a_1000_wood:
					return $"{Mathf.Clamp(statistics.giveWoodCount, 0, 1000)}/1000";
				case AchievenentTypes.a_100_candy_magic:
					return $"{Mathf.Clamp(statistics.giveCandiesCount, 0, 100)}/100";
				case AchievenentTypes.a_chest:
					return $"{Mathf.Clamp(statistics.coinsCountFromChest, 0, 150)}/150";
				case AchievenentTypes.a_1000_candies:
					return $"{Mathf.Clamp(statistics.giveCandiesCount, 0, 1000)}/1000";
				case AchievenentTypes.a_300_magic:
					return $"{Mathf.Clamp(magicStatistics.magicUseCount, 0, 300)}/300";
				case AchievenentTypes.a_artist:
					return $"{Mathf.Clamp(statistics.picturesPaintedCount, 0, 3)}/3";
			}
			return "";
		}

	}
}
