/*
 * Tracks one resource type toward a fixed target. AddResources reads the amount for resourceId
 * from an incoming bundle, adds it to the running total and caps the total at the target. When the
 * target is reached, it completes the quest, announces it and asks QuestSystem to recheck all
 * quests. Any bundle that contains the key raises an update event, and other bundles are ignored.
 */
using UnityEngine;
using ElveTro.Common.Attributes;

namespace ElveTro.Gameplay.QuestSystem
{
    public class CollectResourcesQuest : Quest
    {
        [SerializeField] private string resourceId;
        [SerializeField] private int resourcesCount;

        private int currentResourcesCount;

        public string ResourceId => resourceId;

        public int ResourcesCount => resourcesCount;

        public int CurrentResourcesCount => currentResourcesCount;

        public void AddResources(ObjectResources resources)
        {
            if (resources.ContainsKey(resourceId))
            {
                currentResourcesCount += resources[resourceId];

                // The cap keeps the overshoot out of the total. With a target of 10, a current
                // total of 8 and an incoming 5, the sum is 13 and is stored as 10, which then
                // meets the equality check below.
                if (currentResourcesCount > resourcesCount)
                    currentResourcesCount = resourcesCount;
                
                if (currentResourcesCount == resourcesCount)
                {
                    SetState(States.Complete);
                    EM.Trigger(QuestEventTypes.QuestComplete, this);
                    QuestSystem.CheckComplete();
                }
                
                EM.Trigger(QuestEventTypes.CollectResourcesQuestUpdate, this);
            }
        }
    }
}
