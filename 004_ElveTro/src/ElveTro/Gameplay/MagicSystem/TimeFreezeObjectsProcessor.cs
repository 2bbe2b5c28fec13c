/*
 * Pauses the MaintainingState of each object it is applied to at Start and resumes it at End;
 * objects without that component are left alone. It reads no parameters, so TimeFreezeProcessor
 * creates it with null.
 */
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    public class TimeFreezeObjectsProcessor : Processor<ObjectMagicListener>
    {
        public TimeFreezeObjectsProcessor(JsonParameters parameters)
        {

        }

        public override void Start(ObjectMagicListener obj)
        {
            var state = obj.GetComponent<MaintainingState>();
            if (state != null)
                state.SetPause(true);
        }

        public override void End(ObjectMagicListener obj)
        {
            var state = obj.GetComponent<MaintainingState>();
            if (state != null)
                state.SetPause(false);
        }
    }
}
