/*
 * Holds a profile's name and its list of IProfileData objects, which Newtonsoft.Json serializes.
 * It returns the data object of a requested type and creates, stores and returns a default
 * instance the first time that type is asked for.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElveTro.Common.Profile
{
    public class Profile
    {
        [JsonProperty]
        private List<IProfileData> datas;
        [JsonProperty]
        public string ProfileName { get; private set; }

        public Profile(string profileName, List<IProfileData> profileDatas)
        {
            ProfileName = profileName;
            datas = profileDatas;
        }
        
        /// <summary>
        /// Returns the first item that is a T, including subclasses of T. If there is none,
        /// InitNewProfileData adds a new instance, so the returned object is the one stored in the
        /// profile.
        /// </summary>
        public T GetProfileData<T>() where T : class, IProfileData
        {
            var data = datas.Find(x => x is T) as T;
            if (data == null)
                data = InitNewProfileData<T>();
            return data;
        }

        /// <summary>
        /// Creates a T only through its parameterless constructor, and only when no item of that
        /// type is present. Otherwise it returns the existing one, so calling it twice never adds a
        /// duplicate.
        /// </summary>
        public T InitNewProfileData<T>() where T : class, IProfileData
        {
            if (!datas.Any(x => x is T))
            {
                var newData = (T) System.Activator.CreateInstance(typeof(T));
                datas.Add(newData);
                return newData;
            }
            else
            {
                // This branch runs only when a T already exists, so GetProfileData finds it and
                // does not call back into this method.
                return GetProfileData<T>();
            }
        }
    } 
}
