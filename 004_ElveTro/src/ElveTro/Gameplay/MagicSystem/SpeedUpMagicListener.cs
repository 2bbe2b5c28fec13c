using System;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Random = UnityEngine.Random;

namespace ElveTro.Gameplay.MagicSystem
{
   ///<summary>
   /// Используется магией SpeedUpProcessor
   ///<summary>
   [RequireComponent(typeof(WayAgent))]
   public class SpeedUpMagicListener : Listener
   {
   }
}
