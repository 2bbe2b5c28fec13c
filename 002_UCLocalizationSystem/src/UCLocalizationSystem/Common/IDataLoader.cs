/*
 * Contract for loading sheets, containers and settings by type, implemented by DataLoader.
 */
using System;
using UnityEngine;

namespace UCLocalizationSystem.Common
{
    public interface IDataLoader
    {
        ScriptableObject Load(Type type);
        DataContainer LoadContainer(Type[] types);
        ScriptableObject LoadSettings(Type type);
    }
}
