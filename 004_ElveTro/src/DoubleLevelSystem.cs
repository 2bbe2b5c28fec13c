/*
 * Moves a two-part level from its first part to its second once every quest in questsToNextLevel
 * is complete. OnAwake subscribes to quest updates, and OnStart2 hides part2 until the switch.
 * NextPart blocks world raycasts, then disables part1's character bases and shows part2. It sends
 * every worker home with actions cleared, removes and adds resources, and notifies neighbors of
 * worker bases that they are unblocked. Activating quests, lifting the raycast block and
 * destroying part1 and this component wait for the camera move's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.DoubleLevel;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.QuestSystem;
using ElveTro.Gameplay.ResourceSystem;

public class DoubleLevelSystem : ObjectBehaviour
{
    [SerializeField]
    private PartLevelControl part1;
    [SerializeField]
    private PartLevelControl part2;

    [SerializeField]
    private LevelCameraMoveControl cameraControl;

    private WorldUIRaycastBlocker raycastBlocker;

    [Header("Стартовые ресурсы для 2 части")]
    [SerializeField]
    private List<string> part2StartResources;

    [Header("Ресурсы которые будут удалены для 2 части")]
    [SerializeField]
    private List<string> part2ResourcesToRemove;

    [Header("Квесты которые нужно выполнить")]
    [SerializeField]
    private List<string> questsToNextLevel;

    [Header("Квесты которые будут активированы")]
    [SerializeField]
    private List<string> activateQuests;

    [SerializeField]
    private UnityEvent onSecondPartAction;

    protected override void OnAwake()
    {
        EM.StartListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
        raycastBlocker = FindObjectOfType<WorldUIRaycastBlocker>();
      
    }

    private void OnDestroy()
    {
        EM.StopListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
    }

    /// <summary>
    /// The payload is cast to List&lt;Quest&gt;, and any other type throws. An empty
    /// questsToNextLevel makes All true, so the first update switches parts.
    /// </summary>
    private void OnQuestsUpdate(object data)
    {
        // Every listed quest must be in the update and complete.
        if (questsToNextLevel.All(id => ((List<Quest>)data).Any(x => x.Id == id && x.State == Quest.States.Complete)))
        {
            NextPart();
            // Called directly only to unsubscribe, so a later quest update cannot run NextPart a
            // second time. It destroys nothing.
            OnDestroy();
        }
    }

    public override void OnStart2()
    {
        if (part2 == null)
        {
            // Logs a configuration error and returns, leaving the level as it is.
            Debug.LogError("Не задана вторая половина двойного уровня! Проверьте настройки!", gameObject);
            return;
        }

        part2.gameObject.SetActive(false);
    }

    public void NextPart()
    {
        if(raycastBlocker != null)
        {
            raycastBlocker.SetBlock(true);
        }

        // Disables part1's CharacterBase components so CharacterBaseSystem.GetBase, which requires
        // isActiveAndEnabled, stops returning them.
        part1.Prepare();

        part2.gameObject.SetActive(true);

        ActionQueue.Workers.ForEach(x=>
        {
            x.CancelCurrentAction();
            // Raised once per worker. ActionQueue.ClearActionList empties the pending pool on the
            // first call, and later calls clear an already empty pool.
            EM.Trigger(CharacterEventTypes.ClearActions);
            x.GoToBase();
        });

        foreach (var resource in part2ResourcesToRemove)
        {
            ResourceSystem.RemoveResourceById(resource);
        }

      

        ObjectResources startResources = new ObjectResources();

        foreach (var item in part2StartResources)
        {
            startResources.Add(item, 0); 
        }

        ResourceSystem.PutResources(startResources);

        EM.Trigger(EventTypes.UpdateConstruction);

        foreach (var item in ActionQueue.Workers)
        {
            // Workers without a base, or whose base has no NeighborObject above it, are skipped.
            var baseNeighbor = item.characterBase?.GetComponentInParent<NeighborObject>();

            if(baseNeighbor != null)
            {
                var neighbors = baseNeighbor.Neighbors;
                if(neighbors != null)
                {
                    foreach (var neighbor in neighbors)
                    {
                        neighbor.gameObject.BroadcastMessage("OnUnblocked", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        // The callback activates the quests before QuestSystem.UpdateTasks, so the task update
        // sees them as active. Unity's Destroy takes effect at the end of the frame, which lets
        // onSecondPartAction still run after Destroy(this).
        cameraControl.MoveTarget(() =>
        {
            foreach (var quest in QuestSystem.Quests.Where(x => activateQuests.Contains(x.Id)))
            {
                quest.SetState(Quest.States.Active);
            }

            QuestSystem.UpdateTasks();

            if (raycastBlocker != null)
            {
                raycastBlocker.SetBlock(false);
            }

            Destroy(part1.gameObject);
            Destroy(this);

            onSecondPartAction?.Invoke();
        });
    }
}
