/*
 * Marks a path-walking object for SpeedDownProcessor; RequireComponent guarantees the WayAgent
 * that processor fetches.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;

namespace ElveTro.Gameplay.DebuffSystem
{
    [RequireComponent(typeof(WayAgent))]
    public class SpeedDownDebuffListener : Listener
    {
        
    }
}
