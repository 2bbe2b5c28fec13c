/*
 * Listener whose CanApply answers true for every processor, null included; the ObjectControl
 * lookup before the return has no bearing on the answer.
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
   public class DefaultMagicListener : Listener
   {
      public bool CanApply(IProcessor processor)
      {
         var obj = GetComponent<ObjectControl>();

         return true;
      }
   }
}
