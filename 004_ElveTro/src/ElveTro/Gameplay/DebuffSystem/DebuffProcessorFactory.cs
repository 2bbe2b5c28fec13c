/*
 * Maps a debuff's configured type to the processor that applies it, handing the debuff's
 * parameters to that processor's constructor.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.DebuffSystem
{
    public class DebuffProcessorFactory
    {
        public static IProcessor GetProcessor(DebuffData debuffData)
        {
            switch (debuffData.Type)
            {
                // default is listed first, but C# still tries the named cases, so only a type
                // matching none of them yields SpeedDownProcessor. A constructor that rejects
                // missing parameters throws out through this call.
                default:
                    return new SpeedDownProcessor(debuffData.Parameters);
                case DebuffProcessorTypes.SpeedDownActivationProcessor:
                    return new SpeedDownActivationProcessor(debuffData.Parameters);
                case DebuffProcessorTypes.SpeedDownProductionProcessor:
                    return new SpeedDownProductionProcessor(debuffData.Parameters);
                case DebuffProcessorTypes.DownGivesProcessor:
                    return new DownGivesProcessor(debuffData.Parameters);
            }
        }
    }
}
