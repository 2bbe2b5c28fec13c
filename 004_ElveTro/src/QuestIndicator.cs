/*
 * Keeps this object visible only while its quest is active, and shows a timed help indicator when
 * a pointer event carries its questId. Start resolves questId, subscribes to quest events and
 * applies the current quest list. Hide, Show and OnDestroy remove or restore the subscriptions.
 * ShowHelp and DisableHelp share helpToken, so only one timed display runs at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Times;
using ElveTro.Gameplay.QuestSystem;

[ExecuteInEditMode]
public class QuestIndicator : MonoBehaviour
{
    [SerializeField] public string questId = default;
    [SerializeField] private GameObject helpIndicator = default;
    [SerializeField] private TimeActionAlterable helpToken;

    [SerializeField] private bool getIdFromTriggerOnlyIfIdEmpty = default;

    /// <summary>
    /// Delay handed to TimeManager before DisableHelp hides the help indicator again.
    /// </summary>
    private const int helpIndicatorShowingTime = 3;

    private void Start()
    {
        // ExecuteInEditMode runs Start in the editor too; this return keeps the editor from
        // resolving ids or subscribing.
        if (!Application.isPlaying)
            return;
        
        // questId is taken from the nearest parent BaseQuestTrigger unless
        // getIdFromTriggerOnlyIfIdEmpty is set and questId already has a value. With no trigger,
        // the serialized id stays.
        bool takeId = true;
        if (getIdFromTriggerOnlyIfIdEmpty && !String.IsNullOrEmpty(questId))
            takeId = false;
        
        if (takeId)
        {
            var trigger = GetComponentInParent<BaseQuestTrigger>();
            
            if (trigger != null)
                questId = trigger.QuestId;
        }
            
        EM.StartListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
        EM.StartListening(QuestEventTypes.QuestPointerEnter, OnTaskPointerEnter);
        EM.StartListening(QuestEventTypes.QuestPointerExit, OnTaskPointerExit);
        // Applies the current quest state straight away, because the first QuestsUpdate message
        // may already have gone out before this subscription.
        OnQuestsUpdate(QuestSystem.Quests);
        // The help indicator starts hidden whatever its saved state.
        helpIndicator.gameObject.SetActive(false);
    }
    
    void OnTaskPointerEnter(object data)
    {
        var id = (string)data;
        if (questId == id)
        {
            ShowHelp();
        }
    }
    
    void OnTaskPointerExit(object data)
    {
        var id = (string)data;
        
        if (questId == id)
        {
            DisableHelp();
        }
    }

    void OnQuestsUpdate(object data)
    {
        var quests = (List<Quest>)data;

        // A quest missing from the list leaves the active state untouched; a found quest shows the
        // object only in the Active state.
        var currentQuest = quests.Find(x => x.Id == questId);

        if (currentQuest != null)
        {
            gameObject.SetActive(currentQuest.State == Quest.States.Active);
        }
    }

    /// <summary>
    /// Listening stops before deactivation, so a later QuestsUpdate cannot re-activate the object
    /// until Show subscribes again.
    /// </summary>
    public void Hide()
    {
        EM.StopListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
        EM.StopListening(QuestEventTypes.QuestPointerEnter, OnTaskPointerEnter);
        EM.StopListening(QuestEventTypes.QuestPointerExit, OnTaskPointerExit);
        gameObject.SetActive(false);
    }

    public void Show()
    {
        EM.StartListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
        EM.StartListening(QuestEventTypes.QuestPointerEnter, OnTaskPointerEnter);
        EM.StartListening(QuestEventTypes.QuestPointerExit, OnTaskPointerExit);
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        EM.StopListening(QuestEventTypes.QuestsUpdate, OnQuestsUpdate);
        EM.StopListening(QuestEventTypes.QuestPointerEnter, OnTaskPointerEnter);
        EM.StopListening(QuestEventTypes.QuestPointerExit, OnTaskPointerExit);
    }
    
    private void ShowHelp()
    {
        // A held token means help is already shown, so repeated pointer enters neither restart nor
        // stack the timer.
        if (helpToken == null)
        {
            helpIndicator.SetActive(true);
            helpToken = TimeManager.PutTimeActionAlterable(helpIndicatorShowingTime, new Action(DisableHelp));
        }
    }

    /// <summary>
    /// Cancels and clears the token so the next ShowHelp starts a new timer. It is also called on
    /// pointer exit, while the timer may still be running.
    /// </summary>
    public void DisableHelp()
    {
        helpToken?.Cancel();
        helpToken = null;
        helpIndicator.SetActive(false);
    }
}
