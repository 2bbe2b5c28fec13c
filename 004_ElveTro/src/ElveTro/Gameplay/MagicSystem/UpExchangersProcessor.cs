/*
 * Magic processor that raises what an object gives by the 'increment' parameter while the magic
 * lasts. Start applies the ObjectResources + operator with increment to the object's "Give
 * Resources" parameter. End applies it with -increment. Both also start or stop the ping-pong
 * effect and switch the glow indicator.
 */
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;
using Indicators = ElveTro.Gameplay.Indicators;

namespace ElveTro.Gameplay.MagicSystem
{
    public class UpExchangersProcessor : Processor<ObjectMagicListener>
    {
        private int increment;


        public UpExchangersProcessor(JsonParameters parameters)
        {
            if (parameters == null || !parameters.IsLoaded)
                throw new System.ArgumentException("Для магии UpExchangers не заданы параметры. Для этой магии обязателен параметр 'increment'");

            increment = parameters.Get<int>("increment");
        }

        public override void Start(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;

            // The as-cast yields null when the parameter is not ObjectResources, and then only the
            // effect and glow change.
            var resources = obj.GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;
            if (resources != null)
                resources += increment;

            var effect = obj.GetComponentInChildren<SpeedUpProductionEffect>();
            if (effect != null)
                effect.StartPinpong();

            var glow = obj.GetComponentInChildren<Indicators.GlowMagicIndicator>();
            if (glow != null)
                glow.glow.gameObject.SetActive(true);
        }

        public override void End(ObjectMagicListener obj)
        {
            // End passes the same CheckPosibility gate as Start. This keeps End from undoing a
            // change Start never made, provided the check gives the same answer both times.
            if (!obj.CheckPosibility(this)) return;


            var resources = obj.GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;
            if (resources != null)
                resources += -increment;

            var effect = obj.GetComponentInChildren<SpeedUpProductionEffect>();
            if (effect != null)
                effect.StopPinpong();

            var glow = obj.GetComponentInChildren<Indicators.GlowMagicIndicator>();
            if (glow != null)
                glow.glow.gameObject.SetActive(false);
        }
    }
}
