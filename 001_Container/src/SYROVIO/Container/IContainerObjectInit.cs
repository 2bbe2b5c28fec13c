/*
 * Container objects whose Init the loader calls once, right after registering them.
 */
namespace SYROVIO.Container
{
    public interface IContainerObjectInit : IContainerObject
    {
        void Init();
    }
}
