/*
 * Runs a UnityEvent when one chosen partial quest reaches a given part count. The component
 * subscribes to PartialQuestUpdate in Start and checks each update's quest id and current count.
 * On a match it invokes the event at once, or schedules it through TimeManager after delay seconds
 * when delay is non-zero.
 */
using UnityEngine.Events;
using ElveTro.Common.Times;
using UnityEngine;

namespace ElveTro.Gameplay.QuestSystem
{
    public class PartialQuestListener : MonoBehaviour
    {
        [SerializeField] private string questId;
        [SerializeField] [Header("Кол-во выполнений для вызова события OnActionComplete")] private int countToAction;
        [SerializeField] private float delay;
        [SerializeField] private UnityEvent onActionComplete;
        
        private void Start()
        {
            EM.StartListening(QuestEventTypes.PartialQuestUpdate, OnPartialQuestUpdate);
        }

        private void OnPartialQuestUpdate(object data)
        {
            var quest = (PartialQuest) data;

            // The count must match exactly. With countToAction 2, the event fires on the update
            // that sets currentParts to 2, and again only if a later update reports 2 again.
            if (questId == quest.Id && quest.currentParts == countToAction)
            {
                if (delay == 0)
                {
                    onActionComplete.Invoke();
                }
                else
                {
                    TimeManager.PutTimeAction(delay, onActionComplete.Invoke);
                }
            }
        }
    }    
}
