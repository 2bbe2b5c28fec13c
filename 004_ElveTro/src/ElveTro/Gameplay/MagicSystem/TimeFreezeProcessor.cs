using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    /// <summary>
    /// Freezes the game timer and every object's maintenance for the spell's duration.
    /// </summary>
    public class TimeFreezeProcessor : Processor<TimeFreezeMagicListener>
    {
        private TimeFreezeObjectsProcessor objectsProcessor;

        public TimeFreezeProcessor(JsonParameters parameters)
        {

        }

        public override void End(TimeFreezeMagicListener obj)
        {
            // Unpauses the same instance that was sent with PAUSE_ALL_PROCESSORS, so listeners can
            // match it.
            EM.Trigger(GameEvents.GAME_TIMER_FORCE_PAUSE, false);

            if (objectsProcessor != null)
                EM.Trigger(GameEvents.UNPAUSE_ALL_PROCESSORS, objectsProcessor);
        }

        public override void Start(TimeFreezeMagicListener obj)
        {
            EM.Trigger(GameEvents.GAME_TIMER_FORCE_PAUSE, true);
            // A new instance on each Start; a second Start before End replaces the one End will
            // unpause.
            objectsProcessor = new TimeFreezeObjectsProcessor(null);
            EM.Trigger(GameEvents.PAUSE_ALL_PROCESSORS, objectsProcessor);
        }
    }
}
