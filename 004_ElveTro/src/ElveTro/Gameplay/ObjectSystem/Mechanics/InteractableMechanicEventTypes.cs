/*
 * Interaction start and end codes; AnalyticsManager treats StartUsing as an object interaction.
 */
namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
	public static class InteractableMechanicEventTypes
	{
		public const int StartUsing = 0x20001;
		public const int EndUsing = 0x20002;
	}
}
