/// <summary>
/// Resource kinds; OTHER is 0, the default for unset values.
/// </summary>
public enum ResourceType {

	OTHER,
	COIN,
    WOOD,
    CANDY,
	IMAGINATION
}
