using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYROVIO.Container
{
    public interface IDictionaryItem
    {
        string Id { get; }
    }
    /// <summary>
    /// Контейнер словарь, в котором объекты организованы в hash-таблицу.
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class ContainerHashDictionary<TItem> : ScriptableObject, IContainerObjectInit, SYROVIO.Common.ICollectionSet<TItem> where TItem : class, IDictionaryItem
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
        /// Для организации эффективного поиска организуем таблицу HashMap
        /// </summary>
        Dictionary<string, TItem> hashItems = new Dictionary<string, TItem>();
        
        /// <summary>
        /// Таблица объектов по ключу.
        /// </summary>
        public Dictionary<string, TItem> HashItems
        {
            get { return hashItems; }
        }

        /// <summary>
        /// Поиск объекта по ключу в таблице.
        /// </summary>
        public TItem Get(string id)
        {
            TItem item = default(TItem);
            // A missing id gives null rather than an exception; a null id makes TryGetValue throw.
            if (hashItems.TryGetValue(id, out item))
            {
                return item;
            }
            return default(TItem);
        }

        /// <summary>
        /// Метод инициализации для организации hash таблиц.
        /// </summary>
        public void Init()
        {
            // Cleared first so calling Init again rebuilds the table instead of failing on keys
            // already present.
            hashItems.Clear();
            // Throws if items is null, since there is no guard on the serialized list.
            for (int i = 0; i < items.Count; i++)
            {
                //Проверяем на наличие уже существующего объекта, если есть, то это ошибка, так как ключи должны быть разные.
                if (hashItems.ContainsKey(items[i].Id))
                {
                    // Logging alone does not stop the duplicate; the Add below then throws and
                    // ends the loop, so later items are never indexed.
                    UnityEngine.Debug.LogError("Error!!! Дублирование ключа " + items[i].Id + " в хранилище ресурсов ResourceSettings");
                }
                hashItems.Add(items[i].Id, items[i]);

                // Per-item hook errors are logged so the remaining items are still indexed.
                try
                {
                    OnItemInit(items[i]);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Ошибка в методе Init ContainerDictionary" + e);
                }
            }
        }

        /// <summary>
        /// Override to prepare each item; called after the item is added to the table.
        /// </summary>
        protected virtual void OnItemInit(TItem item)
        {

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

            // Does not rebuild hashItems, so Init must run again before Get sees the new items.
            items = data;
        }
    }
}
