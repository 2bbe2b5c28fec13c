/*
 * Base for components that act on a quest when an interactable mechanic finishes being used. The
 * quest is looked up by questId, and the subclass hook runs either at once or after startDelay
 * seconds. The quest system then rechecks completion.
 */
using System;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using UnityEngine.EventSystems;
using ElveTro.Common.Times;
using ElveTro.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.UI;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.UI;
using Object = UnityEngine.Object;

namespace ElveTro.Gameplay.QuestSystem
{
public abstract class BaseQuestTrigger : MonoBehaviour
{
    [SerializeField] protected string questId;

    [SerializeField]
    [Header(
        "Сюда перетащите механику если нужно выполнить квест только после ее активации.")]
    private InteractableMechanic interactableMechanic;
    [SerializeField] private float startDelay;

    public string QuestId => questId;

    private void Awake()
    {
        // When no mechanic is assigned in the inspector, one on the same GameObject is used
        // instead.
        if (interactableMechanic == null)
        {
            interactableMechanic = GetComponent<InteractableMechanic>();
        }
        interactableMechanic.onEndUsing += _OnQuestTriggered;
    }

    private void _OnQuestTriggered()
    {
        var quest = QuestSystem.GetQuest(questId);
        if (quest == null)
        {
            Debug.LogError("Квест с id:" + questId + " не найден!", this);
            return;
        }

        // A delay of exactly zero runs the hook within the same call, and any other value
        // schedules it through TimeManager.
        if (startDelay == 0f)
        {
            _OnQuestTriggered(quest);
        }
        else
        {
            TimeManager.PutTimeAction(startDelay, () =>
            {
                _OnQuestTriggered(quest);
            });
        }
    }

    private void _OnQuestTriggered(Quest quest)
    {
        // The subclass hook runs before CheckComplete, so completion is judged after the hook's
        // changes.
        OnQuestTriggered(quest);
        QuestSystem.CheckComplete();
    }

    protected abstract void OnQuestTriggered(Quest quest);
}
}
