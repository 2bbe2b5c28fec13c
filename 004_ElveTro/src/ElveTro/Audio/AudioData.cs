/*
 * Serializable pair linking a sound id to the name of an audio clip.
 */
using System;

namespace ElveTro.Audio
{
    [Serializable]
    public class AudioData
    {
        public string id;
        public string clip;
    }
}
