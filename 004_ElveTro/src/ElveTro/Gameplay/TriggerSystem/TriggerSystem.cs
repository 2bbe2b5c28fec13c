/*
 * A scene singleton that keeps the active TriggerListeners and drives them: its Update calls
 * OnUpdate on each listener every frame. Triggers are routed by id to the first registered
 * listener with that id. A trigger whose listener has not registered yet is dropped and not
 * stored, so listeners have to register before their triggers.
 */
using System.Collections.Generic;
using System.Linq;
using ElveTro.Common.Generic;

namespace ElveTro.Gameplay.TriggerSystem
{
    public class TriggerSystem : SingleObjectInScene<TriggerSystem>
    {
        private LinkedList<TriggerListener> listeners = new LinkedList<TriggerListener>();

        public static void RegisterListener(TriggerListener listener)
        {
            if(!instance.listeners.Contains(listener))
                instance.listeners.AddLast(listener);
        }

        public static void UnregisterListener(TriggerListener listener)
        {
            if(instance.listeners.Contains(listener))
                instance.listeners.Remove(listener);
        }

        public static void RegisterTrigger(Trigger trigger)
        {
            // When several listeners share an id, only the first one registered gets the trigger.
            var triggerListener = instance.listeners.FirstOrDefault(x => x.Id == trigger.Id);

            if (triggerListener != null)
            {
                triggerListener.RegisterTrigger(trigger);
            }
        }
        
        public static void UnregisterTrigger(Trigger trigger)
        {
            var triggerListener = instance.listeners.FirstOrDefault(x => x.Id == trigger.Id);
            
            if(triggerListener != null)
                triggerListener.UnregisterTrigger(trigger);
        }

        /// <summary>
        /// Registering or unregistering a listener from inside an OnUpdate handler changes this
        /// list mid-loop, which throws.
        /// </summary>
        private void Update()
        {
            foreach (var listener in listeners)
                listener.OnUpdate();
        }
    }
}
