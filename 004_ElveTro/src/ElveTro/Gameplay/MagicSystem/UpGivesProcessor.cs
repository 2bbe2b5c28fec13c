/*
 * Magic processor that applies the ObjectResources + operator to the object's "Give Resources"
 * parameter, with the 'increment' parameter at Start and with -increment at End. It has no visual
 * effect.
 */
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    public class UpGivesProcessor : Processor<ObjectMagicListener>
    {
        private int increment;

        public UpGivesProcessor(JsonParameters parameters)
        {
            if (parameters == null || !parameters.IsLoaded)
                throw new System.ArgumentException("Для магии UpGives не заданы параметры. Для этой магии обязателен параметр 'increment'");

            increment = parameters.Get<int>("increment");
        }

        public override void Start(ObjectMagicListener obj)
        {
            // Start and End both pass through CheckPosibility, so an object that refuses this
            // processor is left unchanged at both ends.
            if (!obj.CheckPosibility(this)) return;

            var resources = obj.GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;
            if (resources != null)
                resources += increment;
        }

        public override void End(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;

            var resources = obj.GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;
            if (resources != null)
                resources += -increment;
        }
    }
}
