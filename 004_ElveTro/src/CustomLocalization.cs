/*
 * Switches language-specific content by running UnityEvents. Localize clears every language entry,
 * then prepares only the one named by the stored language key.
 */
using System.Collections.Generic;
using UCLocalizationSystem.Common;
using UCLocalizationSystem.Consts;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class LocalizeEvent
{
    public string languageName;
    public UnityEvent prepare;
    public UnityEvent clear;
}

public class CustomLocalization : LocalizeComponent
{
    [SerializeField] private List<LocalizeEvent> events;

    public override void Localize(DataContainer data)
    {
        string currentLanguageKey = PlayerPrefs.GetString(UCLocalizationConsts.LANGUAGE_KEY);

        foreach (var item in events)
        {
            // Every entry is cleared first, so a previously prepared language never stays active.
            item.clear.Invoke();
        }

        // Find takes the first matching entry, so a duplicate name is never prepared; with no
        // match all entries stay cleared.
        var lang = events.Find(x => x.languageName == currentLanguageKey);

        if (lang != null)
        {
            lang.prepare.Invoke();
        }
    }
}
