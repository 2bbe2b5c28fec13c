/*
 * Implemented by anything the observer refreshes with the loaded data.
 */
namespace UCLocalizationSystem.Common
{
    public interface ILocalize
    {
        void Localize(DataContainer data);
    }
}
