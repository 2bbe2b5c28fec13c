/*
 * Holds the ScriptableObject assets loaded for one localization session and offers batch
 * operations over them: lookup by type, filling language-sheet caches and disposing entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UCLocalizationSystem;

namespace UCLocalizationSystem.Common
{
    public class DataContainer : IDisposable
    {
        List<ScriptableObject> data;
        public DataContainer(IEnumerable<ScriptableObject> source)
        {
            // Copying into a list enumerates the source once, so a lazy query such as the one from
            // DataLoader.LoadContainer runs its loads here.
            data = new List<ScriptableObject>(source);
        }

        public void Dispose()
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is IDisposable)
                    (data[i] as IDisposable).Dispose();
            }
        }

        public T Get<T>() where T : ScriptableObject
        {
            // Returns the first entry of type T or a subclass, or null when none is held.
            return data.Find(x => x is T) as T;
        }

        public void Load()
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is ILanguageSheet)
                    (data[i] as ILanguageSheet).LoadCache();
            }
        }
    }
}
