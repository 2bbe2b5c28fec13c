/*
 * Slows a WayAgent while a debuff lasts by multiplying AgentSpeedMultiplier by speedMultiplier on
 * Start and dividing it back on End. Unlike the object processors, it has no CheckPosibility gate,
 * so it acts on every SpeedDownDebuffListener it is started on. For example, 0.5 takes the
 * multiplier from 1 to 0.5, and End restores 1.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using UnityEngine;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class SpeedDownProcessor : Processor<SpeedDownDebuffListener>
    {
        private float multiplier = 1;

        public SpeedDownProcessor(JsonParameters parameters)
        {
            if ( parameters == null || !parameters.IsLoaded )
            {
                throw new ArgumentException("Для дебаффа SpeedDown не заданы параметры. Для этого дебаффа обязателен параметр 'speedMultiplier'");
            }

            this.multiplier = parameters.Get<float>("speedMultiplier");
        }

        public override void Start(SpeedDownDebuffListener obj)
        {
            WayAgent agent = obj.GetComponent<WayAgent>();
            
            agent.AgentSpeedMultiplier *= multiplier;
        }

        public override void End(SpeedDownDebuffListener obj)
        {
            WayAgent agent = obj.GetComponent<WayAgent>();

            agent.AgentSpeedMultiplier /= multiplier;
        }
    }
}
