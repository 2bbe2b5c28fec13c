using System;
using UnityEngine;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    /// <summary>
    /// Scales the production (recharge) time for the duration of the debuff.
    /// Multiplies the target's recharge time by the configured factor on Start and divides it back
    /// on End, so a Start/End pair leaves the value unchanged. A factor above 1 lengthens recharge.
    /// </summary>
    public class SpeedDownProductionProcessor : Processor<DebuffObjectListener>
    {
        private float multiplier = 1;

        public SpeedDownProductionProcessor(Common.Json.JsonParameters parameters)
        {
            if (parameters == null || !parameters.IsLoaded)
                throw new ArgumentException("Для дебаффа SpeedDownProduction не заданы параметры. Для этого дебаффа обязателен параметр 'rechargeMultiplier'");

            // A multiplier of 0 would zero the recharge time and make the End division produce NaN
            // or infinity.
            multiplier = parameters.Get<float>("rechargeMultiplier");
            if (multiplier == 0)
                multiplier = parameters.Get<float>("productionMultiplier");
        }

        public override void Start(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
                return;

            try
            {
                var mechanic = obj.GetComponent<IRechargeTimeMultiplier>();

                // Stacks multiplicatively with other active modifiers. Two debuffs of 2 give 4,
                // and ending one returns the value to 2.
                mechanic.RechargeTimeMultiplier *= multiplier;

                Debug.Log("Activated SpeedDownProccessor on " + obj.name + ": " + mechanic.RechargeTimeMultiplier);
            }
            catch
            {
                Debug.LogError("Не удалось активировать SpeedDownProcessor на объекте " + obj.name + "!", obj);
            }
        }

        public override void End(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
                return;

            try
            {
                var mechanic = obj.GetComponent<IRechargeTimeMultiplier>();

                mechanic.RechargeTimeMultiplier /= multiplier;

                Debug.Log("Deactivated SpeedDownProccessor on " + obj.name + ": " + mechanic.RechargeTimeMultiplier);
            }
            catch
            {
                Debug.LogError("Не удалось деактивировать SpeedDownProcessor на объекте " + obj.name + "!", obj);
            }
        }
    }
}
