/*
 * Inspector-edited bonus tuning fetched from the SGContainer. It holds speed multipliers that
 * default to 1, the experience needed per level, sets of bonus objects, and localization keys for
 * bonus descriptions indexed by bonus id.
 */
using SYROVIO.Container;
using UnityEngine;

public class BonusSettings : ScriptableObject, IContainerObject
{
    public float aliceSpeedMultiplier = 1;
    public float tweedleSpeedMultiplier = 1;
    public float aliceActivationMultiplier = 1;
    public float altairsSpeedMultiplier = 1;
    public float upgradeSpeedMultiplier = 1;

    [SerializeField] int[] expPerLevel;
    public int[] ExpPerLevel => expPerLevel;

    public BonusObject[] speedUpProdactionObjects = default;
    public CountData[] obstacleObjects = default;
    public CountData[] exchangerObjects = default;

    public string[] bonusDescriptions;

    public void Init()
    {
        
    }
}
