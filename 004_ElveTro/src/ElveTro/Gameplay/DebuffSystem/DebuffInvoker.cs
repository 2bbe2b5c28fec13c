/*
 * Applies one configured debuff through the processor events. Activate looks up the debuff's data
 * by debuffId, builds a processor through DebuffProcessorFactory, queues it and sends
 * AddProcessor. Deactivate later sends RemoveProcessor for the oldest queued processor. The
 * production slow-down id also toggles its icon through SpeedDownIconOn and SpeedDownIconOff.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class DebuffInvoker : MonoBehaviour
    {
        [SerializeField] private string debuffId;
        [SerializeField] private float time;

        // Each Deactivate ends the oldest active processor, so a timer ends the one its Activate started.
        private Queue<IProcessor> processors = new Queue<IProcessor>();
        
        public void Activate()
        {
            DebuffData data = SGContainer.Get<DebuffSettings>().Get(debuffId);
            IProcessor processor = DebuffProcessorFactory.GetProcessor(data);
            processors.Enqueue(processor);
            EM.Trigger(ProcessorEventTypes.AddProcessor, processor);
            // With time 0 nothing is scheduled, so the processor stays until something else calls
            // Deactivate.
            if( time != 0) TimeManager.PutTimeAction(time, Deactivate);
            if ( debuffId == "DebuffSpeedDownProduction" ) EM.Trigger(EventTypes.SpeedDownIconOn);
        }

        public void Deactivate()
        {
            // On an empty queue the call does nothing, including no icon-off event.
            if (processors.Count > 0)
            {
                EM.Trigger(ProcessorEventTypes.RemoveProcessor, processors.Dequeue());
                if ( debuffId == "DebuffSpeedDownProduction" ) EM.Trigger(EventTypes.SpeedDownIconOff);
            }
        }
    }
}
