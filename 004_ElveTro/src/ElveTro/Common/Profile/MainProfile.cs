/*
 * Holds a list of IMainData objects that Newtonsoft.Json serializes, and returns the object of a
 * requested type. If none exists yet, it creates a default instance, adds it to the list and
 * returns it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElveTro.Common.Profile
{
    public class MainProfile
    {
        [JsonProperty]
        public int version;
        [JsonProperty]
        private List<IMainData> datas;

        public MainProfile(List<IMainData> datas)
        {
            this.datas = datas;
        }

        /// <summary>
        /// Returns the first item that is a T, including subclasses of T. If no item matches,
        /// InitNewData adds a new one, so later calls return that same object.
        /// </summary>
        public T GetData<T>() where T : class, IMainData
        {
            var data = datas.Find(x => x is T) as T;
            if (data == null)
                data = InitNewData<T>();
            return data;
        }

        internal T InitNewData<T>() where T : class, IMainData
        {
            if (!datas.Any(x => x is T))
            {
                var newData = (T) System.Activator.CreateInstance(typeof(T));
                datas.Add(newData);
                return newData;
            }
            else
            {
                // This branch runs only when an item of type T already exists, so GetData finds it
                // and does not call back into this method.
                return GetData<T>();
            }
        }
    }
}
