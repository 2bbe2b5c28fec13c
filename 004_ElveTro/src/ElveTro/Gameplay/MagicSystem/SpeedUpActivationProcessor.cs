/*
 * Scales an object's UsingTimeMultiplier by the configured 'usingMultiplier' for the span of the
 * magic: Start multiplies by it and End divides by the same factor. Both steps run only when the
 * listener accepts this processor and an IUsingTimeMultiplier component exists.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class SpeedUpActivationProcessor : Processor<ObjectMagicListener>
   {
      private float multiplier = 1;

      public SpeedUpActivationProcessor(JsonParameters parameters)
      {
         if (parameters == null || !parameters.IsLoaded)
         {
            throw new ArgumentException(
               "Для магии SpeedUpActivation не заданы параметры. Для этой магии обязателен параметр 'usingMultiplier'");
         }

         multiplier = parameters.Get<float>("usingMultiplier");
      }

      public override void Start(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this))
         {
            return;
         }

         var usingTime = obj.GetComponent<IUsingTimeMultiplier>();
         if (usingTime == null)
         {
            return;
         }

         // Multiplying lets overlapping magics stack and unwind in any order. With 0.5 twice, the
         // value goes 1 → 0.5 → 0.25, and two Ends bring it back to 1.
         usingTime.UsingTimeMultiplier *= multiplier;
      }

      public override void End(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this))
         {
            return;
         }

         var usingTime = obj.GetComponent<IUsingTimeMultiplier>();
         if (usingTime == null)
         {
            return;
         }

         usingTime.UsingTimeMultiplier /= multiplier;
      }
   }
}
