/*
 * List item for resource-collection quests. It listens for the collection update event, and for
 * its own quest, while enabled, it adds a current/target counter and the resource icon to the base
 * display.
 */
using ElveTro.Gameplay.ResourceSystem;
using UnityEngine.EventSystems;
using ElveTro.Gameplay.QuestSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElveTro.Gameplay.QuestSystem
{
public class CollectResourcesQuestItemView : QuestItemView
{
    [SerializeField] private TextMeshProUGUI resourcesCountText;

    [SerializeField] private Image resourceImage;

    private UnityAction<object> onQuestUpdate;

    private void Start()
    {
        // The lambda is stored in a field so that OnDestroy can unsubscribe the very same
        // delegate.
        EM.StartListening(QuestEventTypes.CollectResourcesQuestUpdate, onQuestUpdate = data =>
        {
            UpdateTaskInfo(data as CollectResourcesQuest);
        });
    }

    private void OnDestroy()
    {
        EM.StopListening(QuestEventTypes.CollectResourcesQuestUpdate, onQuestUpdate);
    }

    public override void UpdateTaskInfo(Quest quest)
    {
        // Updates for other quests reach every item, so each item ignores any id that is not its
        // own.
        if (linkedQuest.Id != quest.Id)
        {
            return;
        }

        if (!isActiveAndEnabled)
        {
            return;
        }

        base.UpdateTaskInfo(quest);
        CollectResourcesQuest collectResourcesQuest = (CollectResourcesQuest) quest;
        // For example, 3 collected out of 10 shows "3/10".
        resourcesCountText.text = $"{collectResourcesQuest.CurrentResourcesCount}/{collectResourcesQuest.ResourcesCount}";

        // The icon changes only when an image is assigned and the resource id is found in
        // ResourceSettings; otherwise the previous sprite stays.
        if (resourceImage != null && SGContainer.Get<ResourceSettings>().HashItems.TryGetValue(collectResourcesQuest.ResourceId, out ResourceData resourceData))
        {
            resourceImage.sprite = resourceData.Icon;
        }
    }
}
}
