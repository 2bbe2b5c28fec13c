/*
 * Static entry point for game code: it reads the language list and single strings straight from
 * loaded assets, and hands refreshing, language changes and callback registration to
 * LocalizeObserver.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UCLocalizationSystem;
using UCLocalizationSystem.Common;

public static class Localization
{
    static TextSheet textSheet;
    static RuntimeData runtimeData;
    public static List<string> Languages
    {
        get
        {
            // The UnityEngine.Object bool check also treats a destroyed asset as missing, so the
            // data is loaded again.
            if (!runtimeData)
            {
                IDataLoader loader = new DataLoader();
                runtimeData = loader.Load(typeof(RuntimeData)) as RuntimeData;
            }
            return runtimeData.languages;
        }
    }
    public static string Get(string tag)
    {
        if (string.IsNullOrEmpty(tag))
            return "Empty tag";
        // The sheet is loaded, and LoadCache is called, only on the first lookup, not on later
        // ones.
        if (textSheet == null)
        {
            IDataLoader loader = new DataLoader();
            textSheet = loader.Load(typeof(TextSheet)) as TextSheet;
            textSheet.LoadCache();
        }
        var text = textSheet.GetValue(tag);
        // GetValue yields null for an absent key, so a missing entry and an empty entry both end
        // up as the placeholder text.
        if (string.IsNullOrEmpty(text))
        {
            Debug.LogWarning("Missing localization: " + tag);
            text = "Missing localization";
        }
        return text;
    }

    public static void Localize()
    {
        LocalizeObserver.Localize();
    }

    public static void SetLanguage(string language)
    {
        LocalizeObserver.SetLanguage(language);
    }

    public static void OnLocalize(Action action)
    {
        LocalizeObserver.OnLocalize(action);
    }
}
