/*
 * Loads ScriptableObjects from Resources by their type name: data assets come from the folder
 * named in the settings, and the settings asset comes from the Resources root.
 */
using UnityEngine;
using UCLocalizationSystem;
using System;
using UCLocalizationSystem.Consts;
using System.Linq;
using System.IO;

namespace UCLocalizationSystem.Common
{
    public class DataLoader : IDataLoader
    {
        public ScriptableObject Load(Type type)
        {
            return Resources.Load(
                Path.Combine(UCLocalizationConsts.RESOURCES_RUNTIME_PATH,
                type.Name)
                ) as ScriptableObject;
        }

        public DataContainer LoadContainer(Type[] types)
        {
            // Types with no asset at the path are dropped, so the container can hold fewer entries
            // than there are types.
            return new DataContainer(types.Select(Load).Where(x => x != null));
        }

        public ScriptableObject LoadSettings(Type type)
        {
            // This must not go through Load, because the runtime path that Load uses is itself
            // read from the settings this method loads.
            return Resources.Load(type.Name) as ScriptableObject;
        }
    }
}
