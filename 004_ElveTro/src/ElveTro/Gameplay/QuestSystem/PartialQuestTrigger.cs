/*
 * Advances a PartialQuest by one part each time it fires. Any other quest type makes it throw.
 * Unless multipleTrigger is set, a second firing from the same component logs an error and does
 * nothing. After the increment, it caps the count at NumberOfParts, completes the quest on
 * reaching it, runs the extra actions and broadcasts PartialQuestUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.QuestSystem
{
    public class PartialQuestTrigger : BaseQuestTrigger
    {
        [SerializeField] private UnityEvent actions;
        
        /// <summary>
        /// Counts the firings handled by this component. It is only compared with zero, to block
        /// repeats.
        /// </summary>
        private int count;
        [SerializeField] private bool multipleTrigger;
        protected override void OnQuestTriggered(Quest quest)
        {
            if (!(quest is PartialQuest))
                throw new InvalidOperationException("Используется триггер неправильного типа, используйте " + quest.GetType().Name);

            if (count > 0 && !multipleTrigger)
            {
                Debug.LogError($"Попытка вызвать PartialQuestTrigger на объекте {gameObject.name} несколько раз!", gameObject);
                return;
            }
            
            var pQuest = quest as PartialQuest;

            pQuest.currentParts++;
            count++;
            
            // Example: NumberOfParts 3 and currentParts 3 on a repeated firing gives 4, which is
            // reset to 3, so completion is raised again.
            if (pQuest.currentParts > pQuest.NumberOfParts)
                pQuest.currentParts = pQuest.NumberOfParts;
            
            if (pQuest.currentParts == pQuest.NumberOfParts)
            {
                quest.SetState(Quest.States.Complete);
                EM.Trigger(QuestEventTypes.QuestComplete, quest);
            }
            
            actions?.Invoke();

            EM.Trigger(QuestEventTypes.PartialQuestUpdate, pQuest);
        }
    }

}
