/*
 * Magic processor that scales an object's production recharge time by the 'rechargeMultiplier'
 * parameter. Start multiplies the object's own IRechargeTimeMultiplier value. For an object that
 * has GenerateAuto instead, Start passes the multiplier to GenerateAutoSystem with true. End does
 * the inverse. After the change, each side starts or stops the ping-pong effect and turns the glow
 * indicator on or off.
 */
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;
using Indicators = ElveTro.Gameplay.Indicators;

namespace ElveTro.Gameplay.MagicSystem
{
    public class SpeedUpProductionProcessor : Processor<ObjectMagicListener>
    {
        private float multiplier = 1f;


        public SpeedUpProductionProcessor(JsonParameters parameters)
        {
            // Parameters come from MagicData.Parameters, which is null when the sheet's Params
            // cell is empty.
            if (parameters == null || !parameters.IsLoaded)
                throw new System.ArgumentException("Для магии SpeedUpProduction не заданы параметры. Для этой магии обязателен параметр 'rechargeMultiplier'");

            multiplier = parameters.Get<float>("rechargeMultiplier");
        }

        public override void Start(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;

            var recharge = obj.GetComponent<IRechargeTimeMultiplier>();
            // An object with neither recharge component gets no change and no visual effect,
            // because the method returns before reaching them.
            if (recharge == null)
            {
                if (obj.gameObject.GetComponent<GenerateAuto>() != null)
                    GenerateAutoSystem.RechargeTimeMultiplier(multiplier, true);
                else
                    return;
            }
            else
            {
                // With a multiplier of 0.5, a value of 1 becomes 0.5 here, and End's division
                // brings it back to 1. This undo holds only for a nonzero multiplier.
                recharge.RechargeTimeMultiplier *= multiplier;
            }


            var effect = obj.GetComponentInChildren<SpeedUpProductionEffect>();
            if (effect != null)
                effect.StartPinpong();

            var glow = obj.GetComponentInChildren<Indicators.GlowMagicIndicator>();
            if (glow != null)
                glow.glow.gameObject.SetActive(true);
        }

        public override void End(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;

            var recharge = obj.GetComponent<IRechargeTimeMultiplier>();
            if (recharge == null)
            {
                if (obj.gameObject.GetComponent<GenerateAuto>() != null)
                    GenerateAutoSystem.RechargeTimeMultiplier(multiplier, false);
                else
                    return;
            }
            else
            {
                recharge.RechargeTimeMultiplier /= multiplier;
            }


            var effect = obj.GetComponentInChildren<SpeedUpProductionEffect>();
            if (effect != null)
                effect.StopPinpong();

            var glow = obj.GetComponentInChildren<Indicators.GlowMagicIndicator>();
            if (glow != null)
                glow.glow.gameObject.SetActive(false);
        }
    }
}
