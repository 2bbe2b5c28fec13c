/// <summary>
/// Two sides, LEFT and RIGHT, with LEFT as the default value 0.
/// </summary>
public enum CharacterPosition
{

    LEFT,
    RIGHT
}
