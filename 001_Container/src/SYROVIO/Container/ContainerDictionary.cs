using System.Collections.Generic;
using UnityEngine;

namespace SYROVIO.Container
{
    /// <summary>
    /// Контейнер словарь, в котором хранятся объекты, доступные по идентификатору.
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class ContainerDictionary<TItem> : ScriptableObject, IContainerObject, SYROVIO.Common.ICollectionSet<TItem> where TItem : IDictionaryItem
    {
        /// <summary>
        /// Хранилище коллекции объектов.
        /// </summary>
        [SerializeField]
        List<TItem> items;

        /// <summary>
        /// Коллекция объектов. Или же хранилище объектов.
        /// </summary>
        public List<TItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Поиск объекта по идентификатору.
        /// </summary>
        public TItem Get(string id)
        {
            // Linear scan, first match wins; returns default when no item has the id.
            return items.Find(x => x.Id == id);
        }

        /// <summary>
        /// Метод инициализации коллекции объектов.
        /// </summary>
        public void SetCollection(List<TItem> data)
        {
            if (data == null)
            {
                return;
            }

            // Replaces the list reference itself; null is ignored so the field is never cleared
            // this way.
            items = data;
        }
    }
}
