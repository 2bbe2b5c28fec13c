/*
 * Builds the bonus list screen from the profile. One item is shown per reached experience level,
 * filled with its localized description and flagged as new if it hasn't been seen on this screen
 * yet. Seeing a bonus moves its saved state to NotifiedOnBonuses, and the profile is saved only
 * when some state actually changed.
 */
using SYROVIO.Container;
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Extensions;
using ElveTro.Gameplay.ExperienceSystem;
using ElveTro.Modules.Bonus.Settings;
using Object = UnityEngine.Object;

public class BonusObjectsController : MonoBehaviour
{
    [SerializeField] List<BonusObjectController> items;
    void Start()
    {
        var bonusSettings = SGContainer.Get<BonusSettings>();
        var profileData = ProfileManager.GetProfileData<BonusProfileData>();
        bool needSave = false;

        // i is declared outside the loop so the second loop can hide every item from where the
        // first stopped. For example, expLevel 2 with five items shows items 0 to 2 and hides
        // items 3 and 4.
        var i = 0;
        for (; i <= profileData.expLevel; i++)
        {
            if (i >= items.Count)
            {
                break;
            }

            items[i].gameObject.SetActive(true);

            // An item past the end of bonusDescriptions stays visible but is never initialised.
            if (i >= bonusSettings.bonusDescriptions.Length)
            {
                continue;
            }

            var bonus = profileData.bonuses.Find(x => x.id == i);
            if (bonus != null)
            {
                // Any state other than NotifiedOnBonuses, such as Gave or NotifiedOnMap, marks the
                // item as new and forces a save.
                var active = bonus.state != BonusProfileData.Bonus.BonusState.NotifiedOnBonuses;
                if (active)
                {
                    needSave = true;
                }
                items[i].Init(Localization.Get(bonusSettings.bonusDescriptions[i]), active);
                bonus.state = BonusProfileData.Bonus.BonusState.NotifiedOnBonuses;
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }

        for (; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        if (needSave)
        {
            ProfileManager.Save();
        }
    }
}
