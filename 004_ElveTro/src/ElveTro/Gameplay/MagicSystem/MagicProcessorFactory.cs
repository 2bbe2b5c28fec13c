/*
 * Maps a MagicData's Type to a new processor instance and hands most constructors the magic's
 * Parameters. A fresh object is created on every call, so each activation has its own processor to
 * add and later remove by reference.
 */
using System;
using ElveTro.Common.Events;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class MagicProcessorFactory
   {
      public static IProcessor GetProcessor(MagicData magicData)
      {
         switch (magicData.Type)
         {
            // The default label shares the SpeedUpProcessor branch. Any Type without its own case,
            // for example a new MagicProcessorTypes value, silently yields a SpeedUpProcessor
            // built from its Parameters, and that constructor throws if they are not loaded.
            default:
            case (MagicProcessorTypes.SpeedUpProcessor):
               return new SpeedUpProcessor(magicData.Parameters);
            case (MagicProcessorTypes.SpeedUpActivationProcessor):
               return new SpeedUpActivationProcessor(magicData.Parameters);
            case (MagicProcessorTypes.SpeedUpProductionProcessor):
               return new SpeedUpProductionProcessor(magicData.Parameters);
            case (MagicProcessorTypes.InstantRecoveryProcessor):
               return new InstantRecoveryProcessor(magicData.Parameters);
            case (MagicProcessorTypes.DisableResourcesProcessor):
               return new DisableResourcesProcessor(magicData.Parameters);
            case (MagicProcessorTypes.GenerateObjectProcessor):
               return new GenerateObjectProcessor(magicData.Parameters);
            case (MagicProcessorTypes.TimeFreezeProcessor):
               return new TimeFreezeProcessor(magicData.Parameters);
            case (MagicProcessorTypes.UpExchangersProcessor):
               return new UpExchangersProcessor(magicData.Parameters);
            case (MagicProcessorTypes.UpGivesProcessor):
               return new UpGivesProcessor(magicData.Parameters);
            case (MagicProcessorTypes.AddResourcesProcessor):
               return new AddResourcesProcessor(magicData.Parameters);
            // ResetStorageProcessor and BonusWorkerProcessor take no parameters, so any Parameters
            // in the data are ignored for these types.
            case (MagicProcessorTypes.ResetStoragesProcessor):
               return new ResetStorageProcessor();
            case (MagicProcessorTypes.BonusWorkerProcessor):
               return new BonusWorkerProcessor();
            case (MagicProcessorTypes.UpGivesMarketProcessor):
               return new UpGivesMarketProcessor(magicData.Parameters);

         }
         
      }
   }
}
