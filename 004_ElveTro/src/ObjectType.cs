/// <summary>
/// OTHER is the default value 0.
/// </summary>
public enum ObjectType {

	OTHER,

	ALTAIR,
	FACTORY,
	BASE,
	RESOURCE,
	NPC,
	EXCHANGER,
	QUEST_RESOURCE,
	QUEST,
	OBSTACLE,
	// No type set: the serialized default.
	NONE = OTHER
}
