using System;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Random = UnityEngine.Random;

namespace ElveTro.Gameplay.MagicSystem
{
   ///<summary>
   /// Используется магией TimeFreezeProcessor
   ///<summary>
   public class TimeFreezeMagicListener : Listener
   {
   }
}
