/*
 * Per-event object sound rules read by GetSoundName(eventName, objectId). Cases in
 * soundIdForObjectIdsWithOneSubstring are tried first and match when any listed substring occurs
 * in the object id. Cases in soundIdForOneObjectIdWithAllSubstrings come next and need every
 * substring. Otherwise defaultSoundId applies, unless disableDefault is set.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SYROVIO.Container;
using UnityEngine;

[Serializable]
public class AudioEventObjectCases
{
    public string soundId;
    public List<string> objectIds = new List<string>();
}
[Serializable]
public class AudioEventSpecialCases
{
    public string soundId;
    public List<string> objectSubstrings = new List<string>();
}

[Serializable]
public class AudioEventObjectData
{
    public string eventId;
    public string defaultSoundId;
    public bool disableDefault;
    public List<AudioEventObjectCases> soundIdForObjectIdsWithOneSubstring = new List<AudioEventObjectCases>();
    public List<AudioEventSpecialCases> soundIdForOneObjectIdWithAllSubstrings = new List<AudioEventSpecialCases>();
}

[CreateAssetMenu(fileName = "AudioEventObjectSettings", menuName = "ZENRITRO Engine/AudioEventObjectSettings")]
public class AudioEventObjectSettings : ScriptableObject, IContainerObject
{
    [SerializeField] public List<AudioEventObjectData> events = new List<AudioEventObjectData>();
}
