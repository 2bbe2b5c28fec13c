/*
 * Serializable holder of a single string Id.
 */
using UnityEngine;

[System.Serializable]
public class MechanicData
{
    public string Id;
}
