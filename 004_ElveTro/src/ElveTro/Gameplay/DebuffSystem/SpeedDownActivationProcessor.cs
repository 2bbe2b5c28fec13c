/*
 * Scales an object's using-time multiplier for a debuff's lifetime. Start multiplies it by
 * usingMultiplier and End divides it back, both gated by CheckPosibility. Because the changes
 * multiply, overlapping debuffs can end in any order: with factors 1.5 and 2, the multiplier goes
 * from 1 to 3 and returns to 1 once both end, up to float rounding.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class SpeedDownActivationProcessor : Processor<DebuffObjectListener>
    {
        private float multiplier = 1;

        public SpeedDownActivationProcessor(JsonParameters parameters)
        {
            if ( parameters == null || !parameters.IsLoaded )
            {
                throw new ArgumentException(
                    "Для дебаффа SpeedDownActivation не заданы параметры. Для этого дебафа обязателен параметр 'usingMultiplier'");
            }

            this.multiplier = parameters.Get<float>("usingMultiplier");
        }

        public override void Start(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }
            
            obj.GetComponent<IUsingTimeMultiplier>().UsingTimeMultiplier *= multiplier;
        }

        public override void End(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }
            
            obj.GetComponent<IUsingTimeMultiplier>().UsingTimeMultiplier /= multiplier;
        }
    }
}
