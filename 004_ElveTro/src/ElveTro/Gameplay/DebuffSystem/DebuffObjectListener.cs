/*
 * Marks an object as a debuff target and decides which processors may act on it. The three
 * processors typed on this listener call CheckPosibility at both Start and End, so the same answer
 * gates both applying a debuff and undoing it.
 */
using UnityEngine;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class DebuffObjectListener : Listener
    {
        [HideInInspector]
        public int cacheCount;
        
        [SerializeField] private ObjectType objectType;
        [SerializeField, HideInInspector] private bool speedDownProduction;
        [SerializeField, HideInInspector] private bool speedDownActivation;
        [SerializeField, HideInInspector] private bool downGives;

        /// <summary>
        /// A set objectType decides alone and the three flags are ignored. With NONE, &amp;&amp;
        /// binds tighter than ||, so each processor type passes only when its own flag is set.
        /// SpeedDownProcessor matches neither path and gets false.
        /// </summary>
        public bool CheckPosibility(IProcessor processor)
        {
            if ( objectType != ObjectType.NONE )
            {
                return CheckObjectType(objectType, processor);
            }
            
            if (processor is SpeedDownProductionProcessor && speedDownProduction || 
                processor is SpeedDownActivationProcessor && speedDownActivation ||
                processor is DownGivesProcessor && downGives)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fixed table per object type. RESOURCE, ALTAIR and EXCHANGER take activation slow-down
        /// and gives reduction. FACTORY takes production and activation slow-down, and BASE takes
        /// activation slow-down only. Any other type gets false.
        /// </summary>
        private static bool CheckObjectType(ObjectType objectType, IProcessor processor)
        {
            switch ( objectType )
            {
                case ObjectType.RESOURCE:
                    return processor is SpeedDownActivationProcessor ||
                           processor is DownGivesProcessor;
                case ObjectType.ALTAIR:
                    return processor is SpeedDownActivationProcessor ||
                           processor is DownGivesProcessor;
                case ObjectType.FACTORY:
                    return processor is SpeedDownProductionProcessor ||
                           processor is SpeedDownActivationProcessor;
                case ObjectType.EXCHANGER:
                    return processor is SpeedDownActivationProcessor ||
                           processor is DownGivesProcessor;
                case ObjectType.BASE:
                    return processor is SpeedDownActivationProcessor;
            }

            return false;
        }
    }
}
