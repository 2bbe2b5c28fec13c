/*
 * Follow-up actions on an object or its parent; Nothing is 0.
 */
namespace ElveTro.Gameplay.ObjectSystem.Mechanics {
	
	public enum ActionType {
		Nothing,
		Remove,
		Inactivate,
		RemoveParent,
		InactivateParent,
	}

}
