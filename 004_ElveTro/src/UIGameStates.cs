/*
 * Maps level ids to pairs of UnityEvents. LoadUI runs the previous state's clear events, then the
 * prepare events of the first state whose levelId matches.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UIState
{
    public string levelId;
    public UnityEvent prepareEvents;
    public UnityEvent clearEvents;

    public void Prepare()
    {
        prepareEvents?.Invoke();
    }

    public void Clear()
    {
        clearEvents?.Invoke();
    }
}

public class UIGameStates : MonoBehaviour, IManager, IObject
{
    [SerializeField]
    private UIState[] states;
    private UIState currentState;

    public string ObjectId => "UIGameStates";

    public void LoadUI(string levelId)
    {
        if (currentState != null)
        {
            currentState.Clear();
        }
        
        // Array.Find returns null for an unknown id, so no state is prepared and the next LoadUI
        // has nothing to clear.
        currentState = Array.Find(states, x => x.levelId == levelId);

        if (currentState != null)
        {
            currentState.Prepare();
        }
    }
}
