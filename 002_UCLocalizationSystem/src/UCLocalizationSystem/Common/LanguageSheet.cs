/*
 * Generic sheet asset that keeps the one item matching the language stored in player prefs.
 * LoadCache scans the item assets in a Resources folder named after the concrete sheet type. It
 * picks the first item whose language key matches and builds that item's dictionary. GetValue then
 * reads only from that item.
 */
using UCLocalizationSystem.Consts;
using UnityEngine;

namespace UCLocalizationSystem.Common
{
    public class LanguageSheet<TValue, TSheetItem, TKeyValue> : ScriptableObject, ILanguageSheet
        where TSheetItem : LanguageSheetItem<TValue, TKeyValue>
        where TKeyValue : LanguageValue<TValue>, new()
    {
        /// <summary>
        /// Read directly by the localize components; GetValue needs it to be set.
        /// </summary>
        public TSheetItem currentItem;
        string lastLanguageKey;

        public void Load()
        {
        }

        public void LoadCache()
        {
            // Rescans when there is no item, when its key is empty, or when its key differs from
            // lastLanguageKey, which is written only on the no-match path. For example, after a
            // first match on "en" on a freshly loaded sheet, lastLanguageKey is still null, so the
            // next call scans again.
            if (currentItem == null || currentItem.LanguageKey != lastLanguageKey || string.IsNullOrEmpty(currentItem.LanguageKey))
            {
                Load();
                var languageKey = PlayerPrefs.GetString(UCLocalizationConsts.LANGUAGE_KEY);
                // With no language saved in player prefs, the current item is left as it is.
                if (string.IsNullOrEmpty(languageKey))
                    return;
                // Loads every asset under RESOURCES_RUNTIME_PATH/<type name>.
                var array = Resources.LoadAll(System.IO.Path.Combine(UCLocalizationConsts.RESOURCES_RUNTIME_PATH, GetType().Name));
                for (int i = 0; i < array.Length; i++)
                {
                    var item = array[i] as TSheetItem;
                    if (item != null && item.LanguageKey == languageKey)
                    {
                        currentItem = item;
                        currentItem.OnLoad();
                        return;
                    }
                }
                // Only reached when no item matched; the current item stays, possibly null.
                lastLanguageKey = currentItem?.LanguageKey;
            }
        }


        public TValue GetValue(string key)
        {
            TValue value;
            if (currentItem.Data.TryGetValue(key, out value))
            {
                return value;
            }
            Debug.LogWarning(string.Format("No value found for this tag: {0}", key));
            return default(TValue);
        }

        public void Dispose()
        {
            // Clears the flags that LocalizeObserver sets on the sheet before asking Resources to
            // unload it.
            hideFlags = HideFlags.None;
            Resources.UnloadAsset(this);
        }
    }
}
