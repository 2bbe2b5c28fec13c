using System.Collections.Generic;

namespace SYROVIO.Common
{
    /// <summary>
    /// Хранилище, коллекцию которого можно заменить целиком (загрузчики таблиц).
    /// </summary>
    public interface ICollectionSet<T>
    {
        void SetCollection(List<T> data);
    }
}
