/*
 * Grants experience-level bonuses and applies them to characters and still objects. When
 * experience arrives, FindLevelIndex finds the highest ExpPerLevel threshold reached by the
 * profile's mainScore, and SetBonusByExpLevel writes that level's flag or id list into
 * BonusProfileData. When a character or still object is initialized, the stored flags become speed
 * and time multipliers from BonusSettings. Settings and profile load in Start, and the handlers
 * call Start themselves if an event comes first. Levels LVL_G-0 and LVL_G-1 get no bonuses.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ExperienceSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Modules.Bonus.Settings;

public class BonusManager : MonoBehaviour, IManager, IObject
{
    public string ObjectId { get => "BonusManager"; }

    /// <summary>
    /// -1 means no threshold reached or not searched yet; CurrentLevelScore searches again while it
    /// stays -1.
    /// </summary>
    private int currentLevelIndex = -1;
    private BonusSettings bonusSettings;
    private BonusProfileData profile;

    private bool CanUseBonuses => LoadManager.CurrentLevel != "LVL_G-0" && LoadManager.CurrentLevel != "LVL_G-1";

    private void Awake()
    {
        EM.StartListening(EventTypes.RecieveExperience, FindLevelIndex);
        EM.StartListening(EventTypes.StillObjectInitialized, ApplyBonusToStillObject);
        EM.StartListening(EventTypes.CharacterInitialized, ApplyBonusToCharacter);
    }

    private void Start()
    {
        bonusSettings = SGContainer.Get<BonusSettings>();
        profile = ProfileManager.GetProfileData<BonusProfileData>();
    }

    /// <summary>
    /// Each bonus value is a speed factor: 1.5 walks 1.5 times faster or divides a time by 1.5.
    /// Magic and debuffs multiply and divide by their own factors, so the bonus outlasts them.
    /// </summary>
    private void ApplyBonusToCharacter(object data)
    {
        if (!CanUseBonuses) return;
        // An initialization event can arrive before Start has run, so Start is called here to load
        // the settings and profile.
        if (profile == null || bonusSettings == null) Start();

        var character = (Character)data;
        if (profile.isAliceSpeedUp && character.ObjectId == "elf_alice")
            character.SpeedMultiplier *= bonusSettings.aliceSpeedMultiplier;
        // Alice is matched by exact id but tweedle by substring, so every id containing "tweedle"
        // is sped up.
        if (profile.isTweedleSpeedUp && character.ObjectId.Contains("tweedle"))
            character.SpeedMultiplier *= bonusSettings.tweedleSpeedMultiplier;
    }

    private void ApplyBonusToStillObject(object data)
    {
        if (!CanUseBonuses) return;
        if (profile == null || bonusSettings == null) Start();

        var obj = (ObjectControl)data;
        var recharge = obj.GetComponent<IRechargeTimeMultiplier>();
        var usingTime = obj.GetComponent<IUsingTimeMultiplier>();
        var resource = obj.GetResourceType();

        if (recharge != null)
        {
            // The parentheses require an ALTAIR plus one matching flag and resource pair. For
            // example, a multiplier of 2 turns a recharge multiplier of 1 into 0.5.
            if (obj.GetObjectType() == ObjectType.ALTAIR && (profile.isAltairCandy && resource == ResourceType.CANDY
                || profile.isAltairWoods && resource == ResourceType.WOOD || profile.isAltairCoins && resource == ResourceType.COIN))
                recharge.RechargeTimeMultiplier /= bonusSettings.altairsSpeedMultiplier;

            // The profile lists which ids are boosted and the settings give the factor. Every
            // settings entry with this id divides again, so duplicate entries compound.
            if (profile.speedUpProdaction.Contains(obj.ObjectId))
                foreach (var bonus in bonusSettings.speedUpProdactionObjects)
                    if (bonus.id == obj.ObjectId) recharge.RechargeTimeMultiplier /= bonus.value;
        }

        // Alice's faster activation goes to the objects she works at.
        if (profile.isAliceSpeedUpActivate && usingTime != null && (obj.Params["Workers"] as List<string>)?.Contains("elf_alice") == true)
            usingTime.UsingTimeMultiplier /= bonusSettings.aliceActivationMultiplier;

        var upgrade = obj.GetComponent<Upgrade>();
        // The upgrade bonus divides the Upgrade component's UsingTimeMultiplier, independent of
        // the worker check above.
        if (profile.isUpgrade && upgrade != null)
            upgrade.UsingTimeMultiplier /= bonusSettings.upgradeSpeedMultiplier;

        // An obstacle's cost goes down by its count.
        if (profile.obstaclesIds.Contains(obj.ObjectId) && obj.Params["Take Resources"] is ObjectResources cost)
            foreach (var obstacle in bonusSettings.obstacleObjects)
                if (obstacle.key == obj.ObjectId) cost += -obstacle.count;
    }


    /// <summary>
    /// Returns the experience needed for the next level. With ExpPerLevel [100, 250, 500], score 50
    /// gives index -1 and 100, score 300 gives index 1 and 500, and score 600 gives the last index
    /// and repeats 500. The lazy search also writes that level's bonus into the profile.
    /// </summary>
    public int CurrentLevelScore
    {
        get
        {
            if (currentLevelIndex == -1)
                FindLevelIndex();

            if (currentLevelIndex == -1)
                return bonusSettings.ExpPerLevel[0];

            if (currentLevelIndex + 1 < bonusSettings.ExpPerLevel.Length)
                return bonusSettings.ExpPerLevel[currentLevelIndex + 1];

            return bonusSettings.ExpPerLevel[currentLevelIndex];
        }
    }

    public void FindLevelIndex()
    {
        // Reset first, so a null ExpPerLevel or a score below every threshold leaves -1.
        currentLevelIndex = -1;

        if (bonusSettings.ExpPerLevel != null)
        {
            ExperienceProfileData experienceProfileData = ProfileManager.GetProfileData<ExperienceProfileData>();
            for (int i = 0; i < bonusSettings.ExpPerLevel.Length; i++)
            {
                // Keeps the last index reached, which is the highest level when thresholds ascend.
                // Only that level's bonus is then written; lower levels are not touched here.
                if (i < bonusSettings.ExpPerLevel.Length && experienceProfileData.mainScore >= bonusSettings.ExpPerLevel[i])
                {
                    currentLevelIndex = i;
                }
            }
            if (currentLevelIndex != -1) SetBonusByExpLevel(currentLevelIndex);
        }
    }

    /// <summary>
    /// Each index from 0 to 11 sets one bonus. Other indexes set none but still update expLevel and
    /// bonuses.
    /// </summary>
    public void SetBonusByExpLevel(int expLevel)
    {
        BonusProfileData profile = ProfileManager.GetProfileData<BonusProfileData>();

        switch (expLevel)
        {
            #region first part

            case 0:
                profile.isAliceSpeedUp = true;
                break;

            case 1:
                profile.isAltairCandy = true;
                break;

            case 2:
                // List bonuses check their first id, so a repeat call for the same level does not
                // add the three ids again.
                if (!profile.speedUpProdaction.Contains("factory_wood_lvl1"))
                {
                    profile.speedUpProdaction.AddRange(new List<string> { "factory_wood_lvl1", "factory_wood_lvl2", "factory_wood_lvl3" });
                }
                break;

            case 3:
                if (!profile.obstaclesIds.Contains("obstacle_chess_pawn"))
                {
                    profile.obstaclesIds.AddRange(new List<string> { "obstacle_chess_pawn", "obstacle_chess_knight", "obstacle_chess_queen" });
                }
                break;

            case 4:
                profile.isAltairWoods = true;
                break;

            case 5:
                profile.isAliceSpeedUpActivate = true;
                break;

            case 6:
                if (!profile.speedUpProdaction.Contains("factory_candy_lvl1"))
                {
                    profile.speedUpProdaction.AddRange(new List<string> { "factory_candy_lvl1", "factory_candy_lvl2", "factory_candy_lvl3" });
                }
                break;

            case 7:
                if (!profile.obstaclesIds.Contains("obstacle_pit_small"))
                {
                    profile.obstaclesIds.AddRange(new List<string> { "obstacle_pit_small", "obstacle_pit_jelly", "obstacle_pit_berries" });
                }
                break;

            case 8:
                profile.isTweedleSpeedUp = true;
                break;

            case 9:
                profile.isUpgrade = true;
                break;

            case 10:
                if (!profile.speedUpProdaction.Contains("factory_coin_lvl1"))
                {
                    profile.speedUpProdaction.AddRange(new List<string> { "factory_coin_lvl1", "factory_coin_lvl2", "factory_coin_lvl3" });
                }
                break;

            case 11:
                profile.isAltairCoins = true;
                break;
                #endregion
        }

        profile.expLevel = expLevel;

        // Find keeps the bonuses list to one entry per level id.
        var bonus = profile.bonuses.Find(x => x.id == expLevel);
        if (bonus == null)
        {
            profile.bonuses.Add(new BonusProfileData.Bonus { id = expLevel });
        }
    }
}
