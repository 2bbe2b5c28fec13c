/*
 * Plain holder for a pooled object's index, its ObjectControl, a list of worker strings and an
 * action that takes a Character.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem;

public class PoolItemData
{
    public int index;
    public ObjectControl obj;
    public List<string> workers;
    public UnityAction<Character> activationAction;

}
