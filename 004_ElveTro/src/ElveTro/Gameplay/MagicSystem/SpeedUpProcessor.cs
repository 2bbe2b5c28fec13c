/*
 * Scales the WayAgent's movement speed by 'speedMultiplier' while the magic lasts, and it toggles
 * the MagicSpeedUpEffect found among the object's children, inactive ones included.
 * SpeedUpMagicListener requires a WayAgent on its object. There is no CheckPosibility step, since
 * this processor targets SpeedUpMagicListener.
 */
using System;
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;

namespace ElveTro.Gameplay.MagicSystem
{
   public class SpeedUpProcessor : Processor<SpeedUpMagicListener>
   {
      private float multiplier = 1;

      public SpeedUpProcessor(JsonParameters parameters)
      {
         if (parameters == null || !parameters.IsLoaded)
         {
            throw new ArgumentException
            ("Для магии SpeedUp не заданы параметры. Для этой магии обязателен параметр 'speedMultiplier'");
         }

         multiplier = parameters.Get<float>("speedMultiplier");
      }

      public override void Start(SpeedUpMagicListener obj)
      {
         obj.GetComponent<WayAgent>().AgentSpeedMultiplier *= multiplier;
         
         var effect = obj.GetComponentInChildren<MagicSpeedUpEffect>(true);
         
         if (effect != null)
         {
            effect.PlayEffect();
         }
      }

      public override void End(SpeedUpMagicListener obj)
      {
         // Dividing by the same factor undoes Start even when other speed magics overlapped. For
         // example, factors 2 and then 3 give 6, and ending the 2 leaves 3.
         obj.GetComponent<WayAgent>().AgentSpeedMultiplier /= multiplier;
         
         var effect = obj.GetComponentInChildren<MagicSpeedUpEffect>(true);
         
         if (effect != null)
         {
            effect.StopEffect();
         }
      }
   }
}
