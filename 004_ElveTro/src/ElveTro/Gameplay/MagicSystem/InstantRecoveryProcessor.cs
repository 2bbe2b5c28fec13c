/*
 * Instantly completes an object's Generate mechanic when the magic starts. The parameters are
 * accepted but not read, and End does nothing. Start skips listeners that reject this processor or
 * whose GameObject is inactive, and it logs an error when no Generate component is present.
 */
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class InstantRecoveryProcessor : Processor<ObjectMagicListener>
   {
      public InstantRecoveryProcessor(JsonParameters parameters)
      {
         
      }
      public override void End(ObjectMagicListener obj)
      {
      }

      public override void Start(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this) || !obj.gameObject.activeSelf)
         {
            return;
         }

         var generate = obj.GetComponent<Generate>();
         // Unity's bool conversion is false for a missing or destroyed component.
         if (!generate)
         {
            Debug.LogError("Не удалось активировать InstantRecovery на объекте " + obj.name + "!");
            return;
         }
         obj.GetComponent<Generate>().ForceComplete();
      }
   }
}
