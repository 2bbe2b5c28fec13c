/*
 * One language's table as an asset: a serialized language key plus a list of key/value entries,
 * turned into a dictionary on first use or on each OnLoad call.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace UCLocalizationSystem.Common
{
    /// <summary>
    /// One serialized key/value entry; IsEqual compares keys with ordinal string equality.
    /// </summary>
    [Serializable]
    public class LanguageValue<TValue>
    {
        public string Key;

        public TValue Value;

        public LanguageValue() { }

        public LanguageValue(string key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public bool IsEqual(string cKey)
        {
            return Key == cKey;
        }
    }

    public class LanguageSheetItem<TValue, TKeyValue> : ScriptableObject, IDisposable
        where TKeyValue : LanguageValue<TValue>, new()
    {
        [SerializeField]
        private string languageKey;
        public string LanguageKey { get { return languageKey; } }

        [SerializeField]
        public List<TKeyValue> values;

        Dictionary<string, TValue> _data;
        public Dictionary<string, TValue> Data
        {
            get
            {
                // Built lazily, so an item read before LoadCache has picked it still has a usable
                // table.
                if (_data == null)
                    OnLoad();
                return _data;
            }
        }

        public void OnLoad()
        {
            // HideAndDontSave keeps the loaded item out of scene saving and out of
            // Resources.UnloadUnusedAssets while it is in use.
            hideFlags = HideFlags.HideAndDontSave;
            _data = new Dictionary<string, TValue>();
            if (values == null)
                values = new List<TKeyValue>();
            for (int i = 0; i < values.Count; i++)
            {
                var item = values[i];
                // On duplicate keys the first entry wins: entries (hi, "Hello") then (hi, "Hey")
                // give Data["hi"] == "Hello" and one warning.
                if (!_data.ContainsKey(item.Key))
                    _data.Add(item.Key, item.Value);
                else
                    Debug.LogWarningFormat("Localization key repeated, key:{0}", item.Key);
            }
        }

        public void Dispose()
        {
            hideFlags = HideFlags.None;
            Resources.UnloadAsset(this);
        }
    }
}
