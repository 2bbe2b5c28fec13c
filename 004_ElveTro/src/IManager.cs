/// <summary>
/// A scene manager that LevelBuffer lists among its IObjects.
/// </summary>
public interface IManager : IObject
{
}
