/*
 * Global time-freeze magic. Start pauses the game timer and broadcasts a new
 * TimeFreezeObjectsProcessor with AddProcessor, so objects are paused too. End unpauses the timer
 * and removes that same stored instance.
 */
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    public class TimeFreezeProcessor : Processor<TimeFreezeMagicListener>
    {
        private TimeFreezeObjectsProcessor objectsProcessor;

        public TimeFreezeProcessor(JsonParameters parameters)
        {

        }

        public override void End(TimeFreezeMagicListener obj)
        {
            // Unpauses the same instance that was sent with AddProcessor, so listeners can
            // match it.
            EM.Trigger(GameTimerEventTypes.Pause, false);

            // If End runs with no earlier Start, no processor was created, so only the unpause is
            // sent.
            if (objectsProcessor != null)
                EM.Trigger(ProcessorEventTypes.RemoveProcessor, objectsProcessor);
        }

        public override void Start(TimeFreezeMagicListener obj)
        {
            EM.Trigger(GameTimerEventTypes.Pause, true);
            objectsProcessor = new TimeFreezeObjectsProcessor(null);
            EM.Trigger(ProcessorEventTypes.AddProcessor, objectsProcessor);
        }
    }
}
