/*
 * Listener type holding a single public integer, cacheCount, and no methods, so any saving or
 * restoring around that field happens in the code that writes it.
 */
using System;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Random = UnityEngine.Random;

namespace ElveTro.Gameplay.MagicSystem
{
   ///<summary>
   /// Используется магией DisableResourcesProcessor
   ///<summary>
   public class DisableResourcesMagicListener : Listener
   {
      public int cacheCount;
   }
}
