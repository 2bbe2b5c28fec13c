/*
 * Horizontal quest bar that shows up to MAX_DISPLAYED active quests. Each list update becomes a
 * batch of quests to remove and quests to add. Batches run one at a time and are queued while an
 * animation runs. A batch first slides completed items up out of the bar, then slides new items in
 * from the right while the items already shown shift left. Hidden items are kept for reuse by
 * prefab name, and level unload clears all state and destroys every child item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElveTro.Gameplay.ResourceSystem;
using UnityEngine.EventSystems;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Gameplay.QuestSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace ElveTro.Gameplay.QuestSystem
{
public sealed class QuestListView : MonoBehaviour, IUIController
{
    public const int MAX_DISPLAYED = 3;
    private const int TASK_PLACE_SPACE = 10;
    private const float SPAWN_TIME = 0.5f;
    private const float REMOVE_TIME = 0.5f;
    private const int TOP_SPACE = 50;

    /// <summary>
    /// Hidden views available for reuse, matched by GameObject name, which equals the prefab name.
    /// </summary>
    private List<QuestItemView> questPlaces = new List<QuestItemView>();
    /// <summary>
    /// Views currently shown in the bar, each linked to its quest.
    /// </summary>
    private List<QuestItemView> activeItemsPool = new List<QuestItemView>();

    /// <summary>
    /// True from the start of a batch until its add slide ends; batches arriving meanwhile wait in
    /// showQueue.
    /// </summary>
    private bool isShowing;
    private Queue<ShowQueueItem> showQueue = new Queue<ShowQueueItem>();

    private void Awake()
    {
        EM.StartListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdated);
        EM.StartListening(EventTypes.LevelUnloaded, OnLevelUnloaded);
        EM.StartListening(EventTypes.LevelRestart, OnLevelUnloaded);
        EM.StartListening(EventTypes.LevelUnloadedTaskView, OnLevelUnloaded);
    }

    private void OnLevelUnloaded()
    {
        isShowing = false;
        questPlaces.Clear();
        activeItemsPool.Clear();
        showQueue.Clear();

        // Inactive children are included, so pooled hidden views are destroyed too.
        foreach (QuestItemView item in GetComponentsInChildren<QuestItemView>(true))
        {
            Destroy(item.gameObject);
        }
    }

    private void OnQuestsUpdated(object input)
    {
        List<Quest> quests = (List<Quest>) input;

        if (quests.Count == 0)
        {
            return;
        }

        ShowQueueItem showQueueItem = new ShowQueueItem();

        // Shown items whose quest has just turned Complete are about to leave, so they do not
        // count against MAX_DISPLAYED.
        var justCompletedTasksCount = activeItemsPool.Count(x =>
            x.linkedQuest.State == Quest.States.Complete && x.linkedQuest.LastState != x.linkedQuest.State);

        // The second OrderBy is stable, so active quests come first and completed ones after, each
        // group keeping descending CompleteTime order.
        foreach (var quest in quests.Where(x => x.State != Quest.States.Inactive).OrderByDescending(x => x.CompleteTime).OrderBy(x => x.State == Quest.States.Complete))
        {
            var prefabName = GetPrefabName(quest.GetType());

            // Only a quest whose state changed to Complete since its last state is scheduled for
            // removal.
            if (quest.State != quest.LastState)
            {
                if (quest.State == Quest.States.Complete)
                {
                    showQueueItem.toRemoveTasks.Add(quest);
                }
            }

            // Example: 3 shown items, 1 of them just completed, and none added yet gives 3 - 1 + 0
            // + 1 = 3 ≤ 3, so one new quest fits; a second would give 4 and is left out.
            if ((quest.State == Quest.States.Active) &&
                !activeItemsPool.Exists((x) => x.linkedQuest == quest)
                && ((activeItemsPool.Count - justCompletedTasksCount) + showQueueItem.toAddTasks.Count + 1) <= MAX_DISPLAYED)
            {
                showQueueItem.toAddTasks.Add(quest);
            }

            QuestItemView questPlace = activeItemsPool.Find(x => x.linkedQuest == quest);

            if (questPlace != null)
            {
                questPlace.gameObject.SetActive(true);
                questPlace.UpdateTaskInfo(quest);
            }
        }

        // The batch runs now if the bar is idle; otherwise it starts from the end callback of the
        // current animation.
        if (isShowing == false)
        {
            ShowTasks(showQueueItem);
        }
        else
        {
            showQueue.Enqueue(showQueueItem);
        }
    }

    private QuestItemView InstantiateQuestPlace(Type questType)
    {
        string prefabName = GetPrefabName(questType);
        // The prefab is loaded by quest type name plus ItemView; for example, a PartialQuest uses
        // UI/QuestListView/PartialQuestItemView.
        GameObject prefab = Resources.Load<GameObject>("UI/QuestListView/" + prefabName);

        if (prefab == null)
        {
            Debug.LogError("Невозможно загрузить шаблон отображения задачи для: " + prefabName);
            return null;
        }

        GameObject instance = Instantiate(prefab, transform);
        // Naming the instance after its prefab lets the questPlaces lookup find it for reuse.
        instance.name = prefabName;
        return instance.GetComponent<QuestItemView>();
    }

    private string GetPrefabName(Type questType)
    {
        return questType.Name + "ItemView";
    }

    //Эта функция запускает показ одной задачи, используя очередь.
    private void ShowTasks(ShowQueueItem showItem)
    {
        RectTransform listRectTransform = GetComponent<RectTransform>();
        isShowing = true;

        List<ChangePositionData> removeDatas = new List<ChangePositionData>();

        if (showItem.toRemoveTasks != null && showItem.toRemoveTasks.Count > 0)
        {
            foreach (var task in showItem.toRemoveTasks)
            {
                QuestItemView pair = activeItemsPool.FirstOrDefault(x => x.linkedQuest == task);

                if (pair != null)
                {
                    ChangePositionData data = new ChangePositionData();
                    data.view = pair;
                    data.rectTransform = pair.GetComponent<RectTransform>();
                    data.startPosition = data.rectTransform.anchoredPosition;
                    // The target lies above the bar: half the bar height plus half the item height
                    // plus TOP_SPACE. A bar 100 high and an item 40 high give y = 50 + 20 + 50 =
                    // 120.
                    data.endPosition = new Vector2(data.rectTransform.anchoredPosition.x,
                        (listRectTransform.sizeDelta.y * 0.5f) + (data.rectTransform.sizeDelta.y * 0.5f) + TOP_SPACE);

                    // Leaving the pool at once means later updates neither count nor refresh this
                    // item while it slides out.
                    activeItemsPool.Remove(pair);
                    removeDatas.Add(data);
                }
            }
        }

        if (removeDatas.Count > 0)
        {
            // Progress p drives a Lerp over SPAWN_TIME, and the add phase of the same batch starts
            // only when the slide ends.
            TimeManager.PutTimeGlobalAction(SPAWN_TIME,
                (p) =>
                {
                    foreach (ChangePositionData data in removeDatas)
                    {
                        data.rectTransform.anchoredPosition = Vector2.Lerp(data.startPosition, data.endPosition, p);
                    }
                }, () =>
                {
                    AddTasks(showItem, removeDatas);
                });
        }
        else
        {
            AddTasks(showItem, removeDatas);
        }
    }

    private void AddTasks(ShowQueueItem showItem, List<ChangePositionData> removeData)
    {
        //Задачи в очереди на добавление.
        RectTransform listRectTransform = GetComponent<RectTransform>();

        List<ChangePositionData> addDatas = new List<ChangePositionData>();

        if (showItem.toAddTasks != null)
        {
            float lastSpawnPosition = 0;

            // Quests that already have a shown view are dropped, so no quest appears twice.
            showItem.toAddTasks.RemoveAll((task) => activeItemsPool.Where(x => x.linkedQuest == task).Count() > 0);

            //Первым делом нужно получить для них задачу, которая бы смогла отобразить задачу.
            foreach (var inActiveTask in showItem.toAddTasks)
            {
                string pName = GetPrefabName(inActiveTask.GetType());
                QuestItemView questPlace = questPlaces.FirstOrDefault(x => x.name == pName); //Если null - спавним новый.

                if (questPlace == null)
                {
                    //Создаем новый обьект под задачу
                    questPlace = InstantiateQuestPlace(inActiveTask.GetType());
                }

                questPlace.gameObject.SetActive(true);
                RectTransform questPlaceRectTransform = questPlace.GetComponent<RectTransform>();
                ChangePositionData data = new ChangePositionData();
                data.view = questPlace;
                data.rectTransform = questPlaceRectTransform;
                // Each new item starts further right than the one before: TASK_PLACE_SPACE, half
                // the bar width and half its own width are added per item. A bar 400 wide with
                // items 100 wide gives starts at 260 and 520.
                lastSpawnPosition += TASK_PLACE_SPACE + (listRectTransform.sizeDelta.x * 0.5f) +
                                     (questPlaceRectTransform.sizeDelta.x * 0.5f);
                questPlaceRectTransform.anchoredPosition = new Vector2(lastSpawnPosition, 0);
                data.startPosition = data.rectTransform.anchoredPosition;
                data.endPosition = Vector2.zero;
                questPlace.linkedQuest = inActiveTask;
                questPlace.gameObject.SetActive(true);
                questPlace.UpdateTaskInfo(inActiveTask);
                addDatas.Add(data);

                if (questPlaces.Contains(questPlace))
                {
                    questPlaces.Remove(questPlace);
                }
            }

            // Active items already shown are captured before the new views join the pool. They are
            // then placed at the front of addDatas, so they shift left to make room and the new
            // items line up after them.
            List<QuestItemView> actives = activeItemsPool.FindAll(x => x.linkedQuest.State == Quest.States.Active);

            foreach (var d in addDatas)
            {
                activeItemsPool.Add(d.view);
            }

            int index = 0;

            foreach (var item in actives)
            {
                addDatas.Insert(index, new ChangePositionData()
                {
                    startPosition = item.GetComponent<RectTransform>().anchoredPosition,
                    rectTransform = item.GetComponent<RectTransform>(),
                    view = item
                });
                index++;
            }

            // End positions pack the items against the right edge. Each item sits left of the
            // total width of the items after it, with TASK_PLACE_SPACE per remaining item. A bar
            // 400 wide with two items 100 wide puts the last at 200 - 50 - 10 = 140 and the first
            // at 200 - 100 - 50 - 20 = 30.
            for (var i = 0; i < addDatas.Count; i++)
            {
                if ((i + 1) < addDatas.Count)
                {
                    float sizes = addDatas.GetRange(i + 1, addDatas.Count - i - 1)
                        .Sum(x => x.rectTransform.sizeDelta.x);
                    addDatas[i].endPosition = new Vector2(
                        (listRectTransform.sizeDelta.x * 0.5f) - sizes - (addDatas[i].rectTransform.sizeDelta.x * 0.5f) -
                        (TASK_PLACE_SPACE * (addDatas.Count - i)),
                        0);
                }
                else
                {
                    addDatas[i].endPosition = new Vector2(
                        (listRectTransform.sizeDelta.x * 0.5f) - (addDatas[i].rectTransform.sizeDelta.x * 0.5f) -
                        TASK_PLACE_SPACE,
                        0);
                }
            }

            // Views that slid out return to questPlaces only after the reuse search above, so a
            // view leaving in this batch is not reused in the same batch.
            foreach (ChangePositionData data in removeData)
            {
                data.view.gameObject.SetActive(false);
                questPlaces.Add(data.view);
            }
        }

        // When the slide ends, each item is snapped to its exact end position, isShowing is
        // cleared and the next queued batch, if any, starts.
        TimeManager.PutTimeGlobalAction(SPAWN_TIME, (p) =>
        {
            foreach (ChangePositionData data in addDatas)
            {
                data.rectTransform.anchoredPosition = Vector2.Lerp(data.startPosition, data.endPosition, p);
            }
        }, () =>
        {
            foreach (ChangePositionData data in addDatas)
            {
                data.rectTransform.anchoredPosition = data.endPosition;
            }

            isShowing = false;

            if (showQueue.Count > 0)
            {
                var item = showQueue.Dequeue();
                ShowTasks(item);
            }
        });
    }

    /// <summary>
    /// Start and end anchored positions of one item during a slide.
    /// </summary>
    private class ChangePositionData
    {
        public Vector2 startPosition;
        public Vector2 endPosition;
        public RectTransform rectTransform;
        public QuestItemView view;
    }
}
}
