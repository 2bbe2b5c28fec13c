/*
 * When fired, this quest trigger reads the "Give Resources" parameter of the ObjectControl on the
 * same object. If that parameter is an ObjectResources bundle, it passes the bundle to the collect
 * quest.
 */
using ElveTro.Gameplay.ObjectSystem;

namespace ElveTro.Gameplay.QuestSystem
{
    public class CollectResourcesQuestTrigger : BaseQuestTrigger
    {
        protected override void OnQuestTriggered(Quest quest)
        {
            var mQuest = quest as CollectResourcesQuest;

            var resources = GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;

            if (resources != null)
                mQuest.AddResources(resources);
        }
    }
}
