/*
 * Magic processor for objects with ExchangeWithChoice. Start adds the 'increment' parameter to
 * giveResources of every exchange option, and End subtracts it. With increment 2, an option giving
 * 3 gives 5 while the magic lasts and 3 again afterwards.
 */
using UnityEngine;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    public class UpGivesMarketProcessor : Processor<ObjectMagicListener>
    {
        private int increment;

        public UpGivesMarketProcessor(JsonParameters parameters)
        {
            // Missing or unloaded parameters throw here, when the processor is built, rather than
            // when it is used.
            if (parameters == null || !parameters.IsLoaded)
                throw new System.ArgumentException("Для магии UpGivesMarket не заданы параметры. Для этой магии обязателен параметр 'increment'");

            increment = parameters.Get<int>("increment");
        }

        public override void Start(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;
            
            var config = obj.GetComponent<ExchangeWithChoice>().exchangeOptions;
            // A null option list is skipped, and an empty one changes nothing.
            if (config != null)
                foreach (var el in config)
                    el.giveResources += increment;
        }

        public override void End(ObjectMagicListener obj)
        {
            if (!obj.CheckPosibility(this)) return;

            var config = obj.GetComponent<ExchangeWithChoice>().exchangeOptions;
            if (config != null)
                foreach (var el in config)
                    el.giveResources += -increment;
        }
    }
}
