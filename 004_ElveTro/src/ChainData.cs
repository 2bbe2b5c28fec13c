/*
 * Serializable dictionary item that keeps an ordered list of state ids under an id and finds the
 * state that follows a given one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Gameplay;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using Random = UnityEngine.Random;

[Serializable]
public class ChainData : SYROVIO.Container.IDictionaryItem
{
    public string id;

    public List<string> states = new List<string>();

    public string Id => id;

    public int IndexOfState(string settingsId)
    {
        return states.IndexOf(settingsId);
    }
    
    /// <summary>
    /// Returns the next entry only if currentState is listed, its index is below maxState and a
    /// next entry exists; otherwise it returns "". With states a,b,c and maxState 1, "a" gives "b",
    /// but "b" gives "".
    /// </summary>
    public string GetNextState(string currentState, int maxState)
    {
        var index = IndexOfState(currentState);
        if (index != -1)
            if (index < maxState)
            {
                if (index + 1 < states.Count)
                {
                    return states[index + 1];
                }
            }
        return "";
    }
}
