using System;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.KeyValue;
using ElveTro.PathFind;
using ElveTro.Spines;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Random = UnityEngine.Random;
using ResourcesKeyValue = ElveTro.Common.KeyValue.ResourcesKeyValue;

namespace ElveTro.Gameplay.MagicSystem
{
   ///<summary>
   /// Используется магией TimeFreezeProcessor
   ///<summary>
   public class TimeFreezeMagicListener : Listener
   {
   }
}
