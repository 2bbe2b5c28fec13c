/*
 * Announces each bonus in the Gave state with a NEW_BONUS message box on the map. It then moves
 * each one to NotifiedOnMap and saves the profile once, so a bonus is announced here a single
 * time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ElveTro;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ExperienceSystem;
using ElveTro.Modules.Bonus.Settings;
using ElveTro.TrainingSystem;

public class BonusOnMapController : MonoBehaviour
{
    public void ShowBonuses()
    {
        var manager = LevelBuffer.GetManager<BonusManager>();
        manager.FindLevelIndex();
        var profileData = ProfileManager.GetProfileData<BonusProfileData>();

        // Where is lazy, so Any and foreach each evaluate it again; each bonus is tested before it
        // is yielded and only changed afterwards.
        var bonuses = profileData.bonuses.Where(x => x.state == BonusProfileData.Bonus.BonusState.Gave);

        if (bonuses.Any())
        {
            var bonusSettings = SGContainer.Get<BonusSettings>();
            foreach (var bonus in bonuses)
            {
                // bonus.id indexes bonusDescriptions directly, so every given id must be below its
                // length.
                var message = Localization.Get(bonusSettings.bonusDescriptions[bonus.id]);
                // Only bonus 0 passes a callback, which starts the guide_26 training.
                if (bonus.id == 0)
                {
                    MessageBox.Show(Localization.Get("NEW_BONUS"), message, () => TrainingSystem.StartTraining("guide_26"), null);
                }
                else
                {
                    MessageBox.Show(Localization.Get("NEW_BONUS"), message, null);
                }

                bonus.state = BonusProfileData.Bonus.BonusState.NotifiedOnMap;
            }

            ProfileManager.Save();
        }
    }
}
