/*
 * Achievement identifiers, numbered from 0 in declaration order. Values 0 to 9 run in sequence, 10
 * is unused, and 11 to 31 follow from a_40gold_levels.
 */
namespace ElveTro.Gameplay.AchievementSystem {
	public enum AchievenentTypes {
		a_100_candy_magic,
		a_100_improved,
		a_100_repaired,
		a_1000_candies,
		a_1000_wood,
		a_150_chains,
		a_1500_resources,
		a_20gold_levels,
		a_30_resources,
		a_300_magic,

		/// <summary>
		/// The explicit value fixes this member and every member after it, whatever changes above.
		/// </summary>
		a_40gold_levels = 11,
		a_5_levels,
		a_50_frozen_time,
		a_bee,
		a_chest,
		a_game_finished,
		a_great_mage,
		a_level_replay,
		a_magic_book,
		a_magic_tree,
		a_marathon,
		a_minus500_coins,
		a_minus500_imagination,
		a_plus500_coins,
		a_plus500_imagination,
		a_savior,
		a_start,

		a_junior_collector,
		a_senior_collector,

		a_explorer,
		a_artist
	}
}
