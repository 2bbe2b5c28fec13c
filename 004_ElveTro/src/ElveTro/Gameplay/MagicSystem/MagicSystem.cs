/*
 * Runs the timed cycle of magic renewals for a level. Each interval waits its startTime, or 60
 * once the configured list is used up, and then broadcasts StartRenewal with its magic ids. A pick
 * arrives as ProcessorSelected, which starts the next interval's timer, adds a processor built
 * from the chosen MagicData and schedules its removal after the data's Time. An interval timer
 * that fires while a magic is in use is postponed until that magic ends. Past the configured list,
 * intervals of three random magics are offered only when canRandomGenerateResources is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Events;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   
   public class MagicSystem : MonoBehaviour
   {
      private const int MAGIC_DISABLE_RESOURCES_REDUCE = 5;
      
      private const float START_WARNING_PERCENT_OF_TIME = 0.325f;
      private const float DISABLE_MAGIC_PERCENT_OF_TIME = .5f;
      
      /// <summary>
      /// Ordered list walked by currentMagicInterval; Start and RemoveMagicFromInterval prune ids
      /// from it and drop intervals left empty.
      /// </summary>
      [SerializeField]
      private List<MagicInterval> magicIntervals;

      [SerializeField, Header("Рандомная генерация заклинаний")]
      private bool canRandomGenerateResources;
      
      [SerializeField, Header("Список исключений")]
      private string[] excludeAbilitiesFromRandom;
      
      /// <summary>
      /// Index of the next interval to broadcast; it moves on only after a renewal is sent.
      /// </summary>
      private int currentMagicInterval;
      
      /// <summary>
      /// Set to USING from a successful selection until its magic ends, and to WAITING otherwise;
      /// OnIntervalFinish defers while it is USING.
      /// </summary>
      private MagicStates currentMagicState;
      
      [HideInInspector]
      public MagicData currentMagicData;
      
      private TimeActionAlterable timeAction;
      
      private bool isReady;
      
      /// <summary>
      /// Set when an interval timer fired during a magic; the magic's end callback clears it and
      /// runs the postponed OnIntervalFinish.
      /// </summary>
      private bool needStartNextInteval;

      private UnityAction resetAction;
      
      private void Awake()
      {
         EM.StartListening(MagicEventTypes.ProcessorSelected, OnProcessorSelected);
      }
      private void OnDestroy()
      {
         EM.StopListening(MagicEventTypes.ProcessorSelected, OnProcessorSelected);
      }

      private void Start()
      {
         var gameplayProfile = ProfileManager.GetProfileData<GameplayProfileData>();

         if (gameplayProfile.levelComplexity == LevelComplexity.Easy && !LoadManager.IsPuzzle)
         {
            // Walks backward so RemoveAt does not shift entries not yet visited. Example: [A:
            // {MagicTimeFreeze}, B: {X, MagicTimeFreeze}] becomes [B: {X}].
            for (int i = magicIntervals.Count - 1; i >= 0; i--)
            {
               magicIntervals[i].magicIds.RemoveAll(x => x == "MagicTimeFreeze");
               if (magicIntervals[i].magicIds.Count == 0)
               {
                  magicIntervals.RemoveAt(i);
               }
            }
         }
         
         // With no intervals left, no timer starts here, so the cycle waits for a
         // ProcessorSelected event.
         if (magicIntervals.Count != 0)
         {
            OnStartNextInterval();
         }
      }

      /// <summary>
      /// Same pruning as in Start for any id. Removing the interval at currentMagicInterval moves
      /// the following one into that index.
      /// </summary>
      public void RemoveMagicFromInterval(String magic)
      {
         for (int i = magicIntervals.Count - 1; i >= 0; i--)
         {  
            magicIntervals[i].magicIds.RemoveAll(x => x == magic);
            if (magicIntervals[i].magicIds.Count == 0)
            {
               magicIntervals.RemoveAt(i);
            }
         }
      }

      private void CancelCurrentMagic()
      {
         // Cancelling the end timer means its callback never runs, so RemoveProcessor, EndUsing
         // and any postponed interval are not triggered here; ResetProcessors is broadcast
         // instead.
         if (timeAction != null)
         {
            timeAction.Cancel();
            OnResetProcessors();
         }
      }
      
      private void OnStartNextInterval()
      {
         if (currentMagicInterval >= magicIntervals.Count)
         {
            TimeManager.PutTimeAction(60, OnIntervalFinish);
            EM.Trigger(MagicEventTypes.StartInterval, 60f);
         }
         else
         {
            TimeManager.PutTimeAction(magicIntervals[currentMagicInterval].startTime, OnIntervalFinish);
            EM.Trigger(MagicEventTypes.StartInterval, magicIntervals[currentMagicInterval].startTime);
         }
         currentMagicState = MagicStates.WAITING;
         isReady = true;
      }

      private void OnIntervalFinish()
      {
         if (currentMagicState == MagicStates.USING)
         {
            needStartNextInteval = true;
            return;
         }

         MagicInterval currentInteval;
         if (currentMagicInterval >= magicIntervals.Count)
         {
            // Without random generation the cycle stops here: no renewal is sent and the index
            // stays past the end.
            if (canRandomGenerateResources)
            {
               // The candidates are every id in MagicSettings minus excludeAbilitiesFromRandom,
               // and minus MagicTimeFreeze on Easy. Three distinct indexes pick the offer; for
               // example, with 5 candidates, indexes {3,0,4} choose the 4th, 1st and 5th ids.
               var magics = SGContainer.Get<MagicSettings>().Items
                  .Select(x => x.Id)
                  .Where(x => !excludeAbilitiesFromRandom.Contains(x)).ToArray();

               var gameplayProfile = ProfileManager.GetProfileData<GameplayProfileData>();

               if (gameplayProfile.levelComplexity == LevelComplexity.Easy)
               {
                  magics = magics.Where(x => x != "MagicTimeFreeze").ToArray();
               }

               Debug.Log($"Random Magic List: {magics.Length}" + string.Join(", ", magics.ToArray()));
                        
               int[] indexs = RandomInts(0, magics.Length, 3);
               
               currentInteval = new MagicInterval()
               {
                  startTime = 60,
                  magicIds = new List<string>()
                  {
                     magics[indexs[0]], magics[indexs[1]], magics[indexs[2]]
                  }
               };
            }
            else
            {
               return;
            }
         }
         else
         {
            currentInteval = magicIntervals[currentMagicInterval];
         }
         // The index advances only after the broadcast, so a deferred call sends the same interval
         // it would have sent on time.
         EM.Trigger(MagicEventTypes.StartRenewal, currentInteval);
         currentMagicInterval++;
      }

      private void OnResetProcessors()
      {
         currentMagicState = MagicStates.WAITING;
         EM.Trigger(MagicEventTypes.ResetProcessors);
      }
     
      private void OnResetSelectedProcessor()
      {
         currentMagicState = MagicStates.WAITING;
         EM.Trigger(MagicEventTypes.ResetSelectedProcessor);
      }

      private void OnProcessorSelected(object data)
      {
         // This runs first, so the next interval's timer counts from the moment of selection. Its
         // WAITING state is then overwritten by USING when the magic data exists; an unknown id
         // leaves the state WAITING and adds no processor.
         OnStartNextInterval();
         string magicId = (string) data;
         isReady = false;
         currentMagicData = SGContainer.Get<MagicSettings>().Get(magicId);
         if (currentMagicData != null)
         {
            currentMagicState = MagicStates.USING;
            IProcessor processor = MagicProcessorFactory.GetProcessor(currentMagicData);
            EM.Trigger(ProcessorEventTypes.AddProcessor, processor);
            EM.Trigger(MagicEventTypes.StartUsing, currentMagicData);
            // The closure keeps its own processor, so it removes exactly this one.
            // currentMagicData is read when the timer fires and is cleared last.
            timeAction = TimeManager.PutTimeActionAlterable(currentMagicData.Time, () =>
            {
               EM.Trigger(ProcessorEventTypes.RemoveProcessor, processor);
               OnResetSelectedProcessor();
               EM.Trigger(MagicEventTypes.EndUsing, currentMagicData);
               if (needStartNextInteval)
               {
                  needStartNextInteval = false;
                  OnIntervalFinish();
               }
               currentMagicData = null;
            });
         }    
      }
      
      private static int[] RandomInts(int min, int max, int arraySize)
      {
         System.Random rd = new System.Random();
         List<int> values = new List<int>();
         do
         {
            // rd.Next(max) yields 0 to max-1. A value already drawn is dropped and drawn again, so
            // the result holds arraySize distinct values in draw order.
            int val = rd.Next(max);
            if (!values.Contains(val))
            {
               values.Add(val);
            }
         } while (values.Count != arraySize);
 
         return values.ToArray();
      }
   }
}
