/*
 * Applies one configured magic on demand and manages the bonus-worker character's exit. Activate
 * builds a processor from MagicSettings by magicId, queues it and announces it over EM; with a
 * non-zero time it also schedules Deactivate through TimeManager. Deactivate removes the oldest
 * queued processor. For ids containing "BonusWorker", it retires the character at once if the
 * character is on its base. Otherwise it flags the character to walk back and waits for the
 * ReachBaseBonusCharacter event, which OnReachBase handles.
 */
using UnityEngine;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Common.Times;
using System;
using System.Collections.Generic;
using ElveTro.Common.Events;
using UnityEngine.Events;

namespace ElveTro.Gameplay.MagicSystem
{
   public class MagicInvoker : MonoBehaviour
   {
      [SerializeField]
      public string magicId;
      /// <summary>
      /// A value of 0 schedules nothing, so the magic lasts until Deactivate or DeactivateWorker is
      /// called.
      /// </summary>
      [SerializeField]
      private float time;

      private bool awaitCharacter = false;

      [SerializeField]
      private UnityEvent onReachBaseAction;
      [SerializeField]
      private Character bonusCharacter;

      // Each deactivation ends the oldest active processor, so a timer ends the one its Activate started.
      private Queue<IProcessor> processors = new Queue<IProcessor>();

      public void Awake()
      {
         EM.StartListening(EventTypes.ReachBaseBonusCharacter, OnReachBase);
         EM.StartListening(EventTypes.DisableBonusWorkerOnSecondPart, DeactivateWorker);
      }

      private void OnDestroy()
      {
         EM.StopListening(EventTypes.ReachBaseBonusCharacter, OnReachBase);
         EM.StopListening(EventTypes.DisableBonusWorkerOnSecondPart, DeactivateWorker);
      }
      
      public void Activate()
      {
         // Drops a wait left by an earlier deactivation, so a character still walking home is not
         // retired on arrival after this reactivation.
         awaitCharacter = false;

         MagicData data = SGContainer.Get<MagicSettings>().Get(magicId);

         IProcessor processor = MagicProcessorFactory.GetProcessor(data);
         processors.Enqueue(processor);
         EM.Trigger(ProcessorEventTypes.AddProcessor, processor);
         EM.Trigger(MagicEventTypes.StartUsingByInvoker, magicId);

         if (time != 0)
         {
            TimeManager.PutTimeAction(time, Deactivate);
         }

         EM.Trigger(EventTypes.UpdateCharacters);
         EM.Trigger(MagicEventTypes.SpeedUpChange);

         if (magicId.Contains("BonusWorker"))
         {
            bonusCharacter.forceWalkByBonusDeactivation = false;
         }
      }

      public void Deactivate()
      {
         // Extra calls, such as a timer firing after DeactivateWorker has already emptied the
         // queue, remove nothing; UpdateCharacters is triggered either way.
         if (processors.Count > 0)
         {
            EM.Trigger(MagicEventTypes.EndUsingByInvoker, magicId);
            EM.Trigger(ProcessorEventTypes.RemoveProcessor, processors.Dequeue());
         }

         EM.Trigger(EventTypes.UpdateCharacters);


         if (magicId.Contains("BonusWorker"))
         {
            // If the character is on its base, the reach-base action and ForceDisable run now. If
            // it is away, it is made to walk back, and OnReachBase runs the same steps when it
            // arrives.
            if (bonusCharacter.IsOnBase)
            {
               bonusCharacter.forceWalkByBonusDeactivation = false;
               onReachBaseAction.Invoke();
               bonusCharacter.ForceDisable();
               awaitCharacter = false;
            }
            else
            {
               bonusCharacter.forceWalkByBonusDeactivation = true;
               awaitCharacter = true;
            }
         }
      }

      /// <summary>
      /// Same shutdown as Deactivate, but on DisableBonusWorkerOnSecondPart and only for
      /// bonus-worker magic.
      /// </summary>
      public void DeactivateWorker()
      {
         if (magicId.Contains("BonusWorker"))
         {
            if (processors.Count > 0)
            {
               EM.Trigger(MagicEventTypes.EndUsingByInvoker, magicId);
               EM.Trigger(ProcessorEventTypes.RemoveProcessor, processors.Dequeue());
            }

            EM.Trigger(EventTypes.UpdateCharacters);

            if (bonusCharacter.IsOnBase)
            {
               bonusCharacter.forceWalkByBonusDeactivation = false;
               onReachBaseAction.Invoke();
               bonusCharacter.ForceDisable();
               awaitCharacter = false;
            }
            else
            {
               bonusCharacter.forceWalkByBonusDeactivation = true;
               awaitCharacter = true;
            }
         }
      }
      
     
      
      public void OnReachBase()
      {
         // Does nothing unless a deactivation is waiting, so reaching the base while the magic is
         // still active leaves the character in play.
         if (magicId.Contains("BonusWorker") && awaitCharacter)
         {
            bonusCharacter.forceWalkByBonusDeactivation = false;
            awaitCharacter = false;
            onReachBaseAction.Invoke();
            bonusCharacter.ForceDisable();

         }
      }
     
   }
}
