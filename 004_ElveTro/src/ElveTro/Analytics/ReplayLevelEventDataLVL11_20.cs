/*
 * Replay payload for levels 11 to 20, sent as ReplayLevelEventLVL11_20.
 */
namespace ElveTro.Analytics {
	public class ReplayLevelEventDataLVL11_20 : ReplayLevelEventData {
	}
}
