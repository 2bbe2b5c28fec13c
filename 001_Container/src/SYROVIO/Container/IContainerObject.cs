namespace SYROVIO.Container
{
    /// <summary>
    /// Хранилище, которое SGContainer регистрирует по его типу.
    /// </summary>
    public interface IContainerObject
    {
    }
}
