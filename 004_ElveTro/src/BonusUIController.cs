/*
 * On every enable, shows the main experience score against the current level's target, both as
 * text and as a progress bar fill.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Extensions;
using ElveTro.Common.Profile;
using ElveTro.Common;
using ElveTro.Base.Profile;
using ElveTro.Gameplay.ExperienceSystem;

public class BonusUIController : MonoBehaviour, IUIController
{
    [SerializeField] BluredProgressBar expProgressBar;
    [SerializeField] Text expText;

    void OnEnable()
    {
        var bonusManager = LevelBuffer.GetManager<BonusManager>();
        var experienceProfileData = ProfileManager.GetProfileData<ExperienceProfileData>();

        expText.text = string.Format("{0}/{1}", experienceProfileData.mainScore.NumberToString(), bonusManager.CurrentLevelScore.NumberToString());
        // The fill is the score fraction: a score of 150 against 600 gives 0.25. A score at or
        // past the target is pinned to 1, and a target of 0 with a score of 0 also lands there, so
        // no division by zero happens.
        if (experienceProfileData.mainScore < bonusManager.CurrentLevelScore)
        {
            expProgressBar.Value = (float)experienceProfileData.mainScore / (float)bonusManager.CurrentLevelScore;
        }
        else expProgressBar.Value = 1;
    }
}
