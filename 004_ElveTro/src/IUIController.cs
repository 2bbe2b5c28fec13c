/// <summary>
/// A UI component that UIManager finds in the scene and hands out by type.
/// </summary>
public interface IUIController
{
}
