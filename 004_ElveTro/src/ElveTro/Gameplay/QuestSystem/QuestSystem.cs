/*
 * Scene-wide registry of the Quest components on its own GameObject. Execution order -2 makes its
 * Awake run before default-order scripts; Awake stores the static instance and collects the
 * quests. Start publishes the list through QuestsUpdate. The static helpers go through that
 * instance and throw if none exists, while Quests returns null instead. The activate and complete
 * methods find a quest by id, change its state and republish the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElveTro.Gameplay.QuestSystem
{
    [DefaultExecutionOrder(-2)]
    public class QuestSystem : MonoBehaviour
    {
        private static QuestSystem instance;

        private List<Quest> quests;

        private bool allComplete;

        public static List<Quest> Quests => instance?.quests;

        private void Awake()
        {
            instance = this;
            
            // Only components on this same GameObject are collected. Quests placed elsewhere are
            // never found by GetQuest.
            quests = GetComponents<Quest>().ToList();
        }

        private void Start()
        {
            EM.Trigger(QuestEventTypes.QuestsUpdate, quests);
        }

        /// <summary>
        /// The quest list is republished on every call, whether or not all quests are complete;
        /// all-quests-complete is announced once.
        /// </summary>
        public static void CheckComplete()
        {
            // With an empty quest list, All is true, so the first call announces that all quests
            // are complete.
            if (!instance.allComplete && instance.quests.All(x => x.State == Quest.States.Complete))
            {
                instance.allComplete = true;
                EM.Trigger(QuestEventTypes.AllQuestComplete);
            }
            EM.Trigger(QuestEventTypes.QuestsUpdate, instance.quests);
        }

        public static Quest GetQuest(string id)
        {
            // When ids repeat, the first match wins. An unknown id gives null, which the instance
            // methods below silently skip.
            return instance.quests.FirstOrDefault(x => x.Id == id);
        }

        public static void UpdateTasks()
        {
            EM.Trigger(QuestEventTypes.QuestsUpdate, instance.quests);
        }
        
        public void ActivateQuest(string id)
        {
            var quest = GetQuest(id);

            if (quest != null)
            {
                quest.SetState(Quest.States.Active);
                
                UpdateTasks();
                
                // Runs after the state change and the republish, so onActivate handlers already
                // see the quest as Active.
                quest.onActivate?.Invoke();
            }
        }

        /// <summary>
        /// Changes the state without raising QuestsUpdate and without invoking onActivate.
        /// </summary>
        public void ActivateQuestWithoutUpdate(string id)
        {
            var quest = GetQuest(id);

            if (quest != null)
            {
                quest.SetState(Quest.States.Active);
            }
        }

        public void CompleteQuest(string id)
        {
            var quest = GetQuest(id);

            if (quest != null)
            {
                quest.SetState(Quest.States.Complete);
                
                CheckComplete();
            }
        }
    }

}
