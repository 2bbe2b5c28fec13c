/*
 * ScriptableObject asset of per-event magic sound rules read by GetMagicSoundName. Each event
 * holds ordered cases that map magic-id substrings to a sound id, plus a default sound and a flag
 * that turns the default off.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SYROVIO.Container;
using UnityEngine;

[Serializable]
public class AudioEventMagicCases
{
    public string soundId;
    public List<string> magicIds = new List<string>();
}

[Serializable]
public class AudioEventMagicData
{
    public string eventId;
    public string defaultSoundId;
    public bool disableDefault;
    public List<AudioEventMagicCases> magicCases = new List<AudioEventMagicCases>();
}

[CreateAssetMenu(fileName = "AudioEventMagicSettings", menuName = "ZENRITRO Engine/AudioEventMagicSettings")]
public class AudioEventMagicSettings : ScriptableObject, IContainerObject
{
    [SerializeField] public List<AudioEventMagicData> events = new List<AudioEventMagicData>();
}
