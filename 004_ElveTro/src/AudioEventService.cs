/*
 * Flat event-to-sound table read by GetSoundName(eventName); the first entry whose eventId matches
 * supplies soundId.
 */
using System;
using SYROVIO.Container;
using UnityEngine;

[Serializable]
public class AudioEventData
{
    public string eventId;
    public string soundId;
    public bool disable;
}

[CreateAssetMenu(fileName = "AudioEventSettings", menuName = "ZENRITRO Engine/AudioEventSettings")]
public class AudioEventSettings : ScriptableObject, IContainerObject
{
    [SerializeField] public System.Collections.Generic.List<AudioEventData> events = new System.Collections.Generic.List<AudioEventData>();
}
