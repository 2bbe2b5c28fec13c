/*
 * Decides which object-targeted magics may act on this object. CheckPosibility uses one of two
 * sources: when objectType is set, it uses the fixed per-type table in CheckObjectType; when
 * objectType is NONE, it uses the per-magic flags set in the inspector. The DisableResources,
 * SpeedUpActivation, InstantRecovery and ResetStorage processors call it at Start, and the first
 * two call it again at End. The answer must therefore stay the same while such a magic is active,
 * or its End is skipped. cacheCount is where DisableResourcesProcessor keeps the amount it
 * restores.
 */
using System;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Random = UnityEngine.Random;

namespace ElveTro.Gameplay.MagicSystem
{
   public class ObjectMagicListener : Listener
   {
      [HideInInspector]
      public int cacheCount;
      
      [SerializeField, HideInInspector]
      private ObjectType objectType;
      [SerializeField, HideInInspector]
      private bool speedUpProduction;
      [SerializeField, HideInInspector]
      private bool speedUpActivation;
      [SerializeField, HideInInspector]
      private bool upExchangers;
      [SerializeField, HideInInspector]
      private bool upGives;
      [SerializeField, HideInInspector]
      private bool upGivesMarket;
      [SerializeField, HideInInspector]
      private bool instantRecovery;
      [SerializeField, HideInInspector]
      private bool disableResources;
      [SerializeField, HideInInspector]
      private bool resetStorages;

      public bool CheckPosibility(IProcessor processor)
      {
         // A set objectType overrides every flag below. Example: a FACTORY object with upGives
         // true still rejects UpGivesProcessor.
         if (objectType != ObjectType.NONE)
         {
            return CheckObjectType(objectType, processor);       
         }
         else
         {
            // No flag exists for BonusWorkerProcessor or SpeedUpProcessor, so with objectType NONE
            // the answer for them is always false.
            if (processor is SpeedUpProductionProcessor && speedUpProduction
                || processor is SpeedUpActivationProcessor && speedUpActivation
                || processor is UpExchangersProcessor && upExchangers
                || processor is UpGivesProcessor && upGives
                || processor is UpGivesMarketProcessor && upGivesMarket
                || processor is InstantRecoveryProcessor && instantRecovery
                || processor is DisableResourcesProcessor && disableResources
                || processor is ResetStorageProcessor && resetStorages)
            {
               return true;
            }
            else
            {
               return false;  
            }
         }

      }

      /// <summary>
      /// BonusWorkerProcessor passes only for BASE, InstantRecoveryProcessor only for ALTAIR,
      /// SpeedUpProductionProcessor only for FACTORY and UpExchangersProcessor only for EXCHANGER.
      /// SpeedUpActivationProcessor passes for every listed type, and QUEST, QUEST_RESOURCE and NPC
      /// accept the same pair.
      /// </summary>
      private static bool CheckObjectType(ObjectType objectType, IProcessor processor)
      {
         switch (objectType)
         {
            case ObjectType.RESOURCE:
               return processor is SpeedUpActivationProcessor 
                      || processor is UpGivesProcessor;
            case ObjectType.ALTAIR:
               return processor is SpeedUpActivationProcessor
                      || processor is UpGivesProcessor
                      || processor is InstantRecoveryProcessor
                      || processor is DisableResourcesProcessor;
            case ObjectType.FACTORY:
               return processor is SpeedUpProductionProcessor
                      || processor is SpeedUpActivationProcessor
                      || processor is DisableResourcesProcessor;
            case ObjectType.EXCHANGER:
               return processor is SpeedUpActivationProcessor
                      || processor is UpExchangersProcessor 
                      || processor is UpGivesProcessor
                      || processor is DisableResourcesProcessor;
            case ObjectType.QUEST:
               return processor is SpeedUpActivationProcessor 
                      || processor is DisableResourcesProcessor;
            case ObjectType.QUEST_RESOURCE:
               return processor is SpeedUpActivationProcessor
                      || processor is DisableResourcesProcessor;
            case ObjectType.BASE:
               return processor is SpeedUpActivationProcessor
                      || processor is UpGivesProcessor
                      || processor is DisableResourcesProcessor
                      || processor is BonusWorkerProcessor;
            case ObjectType.NPC:
               return  processor is SpeedUpActivationProcessor 
                       || processor is DisableResourcesProcessor;
         }

         // Reached by any type without a case; CheckPosibility never passes NONE here.
         return false;
      }
   }
}
