/*
 * Magic processor kinds, numbered 0 to 12 in declaration order with no explicit values, so
 * reordering members changes their numbers.
 */
namespace ElveTro.Gameplay.MagicSystem
{
    public enum MagicProcessorTypes
    {
        SpeedUpProcessor,
        SpeedUpActivationProcessor,
        SpeedUpProductionProcessor,
        InstantRecoveryProcessor,
        DisableResourcesProcessor,
        GenerateObjectProcessor,
        TimeFreezeProcessor,
        UpExchangersProcessor,
        UpGivesProcessor,
        AddResourcesProcessor,
        ResetStoragesProcessor,
        BonusWorkerProcessor,
        UpGivesMarketProcessor
    }
}
