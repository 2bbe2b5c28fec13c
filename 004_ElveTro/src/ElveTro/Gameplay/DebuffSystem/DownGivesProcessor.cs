/*
 * Lowers what an object gives while a debuff is active. Start applies the negative decrement to
 * the object's Give Resources parameter, and End applies the positive one. Both first ask the
 * listener's CheckPosibility, so End skips exactly when Start skipped, as long as the listener's
 * settings stay unchanged in between.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class DownGivesProcessor : Processor<DebuffObjectListener>
    {
        private int decrement;

        /// <summary>
        /// Null or unloaded parameters throw ArgumentException, so the factory call in
        /// DebuffInvoker.Activate fails before anything is queued or announced.
        /// </summary>
        public DownGivesProcessor(JsonParameters parameters)
        {
            if ( parameters == null || !parameters.IsLoaded )
            {
                throw new ArgumentException(
                    "Для дебаффа DownGives не заданы параметры. Для этого дебаффа обязателен параметр 'decrement'");
            }

            this.decrement = parameters.Get<int>("decrement");
        }
        
        public override void Start(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }

            ObjectControl objControl = obj.GetComponent<ObjectControl>();
            ObjectResources resources = objControl.Params["Give Resources"] as ObjectResources;
            // An object without an ObjectResources under Give Resources is left untouched.
            if ( resources != null)
            {
                resources += -decrement;
            }
        }

        public override void End(DebuffObjectListener obj)
        {
            if (!obj.CheckPosibility(this))
            {
                return;
            }

            ObjectControl objControl = obj.GetComponent<ObjectControl>();
            ObjectResources resources = objControl.Params["Give Resources"] as ObjectResources;
            if ( resources != null)
            {
                resources += decrement;
            }
        }
    }
}
