using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    /// <summary>
    /// Scales the production-time multiplier for the duration of the debuff.
    /// </summary>
    public class SpeedDownProductionProcessor : Processor<DebuffObjectListener>
    {
        private float multiplier = 1;
        
        public SpeedDownProductionProcessor(JsonParameters parameters)
        {
            if ( parameters == null || !parameters.IsLoaded )
            {
                throw new ArgumentException("Для дебаффа SpeedDownProduction не заданы параметры. Для этого дебаффа обязателен параметр 'productionMultiplier'");
            }

            this.multiplier = parameters.Get<float>("productionMultiplier");

        }
        
        public override void Start(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }

            obj.GetComponent<IProductionTimeMultiplier>().ProductionTimeMultiplier *= multiplier;
        }

        public override void End(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }
            
            // Undone by division, so the multiplier must be non-zero and End must pair with Start.
            obj.GetComponent<IProductionTimeMultiplier>().ProductionTimeMultiplier /= multiplier;
        }
    }
}
