/*
 * Serializable group of id-to-clip-name entries under one layer name.
 */
using System;
using System.Collections.Generic;

namespace ElveTro.Audio
{
    [Serializable]
    public class AudioDataLayer
    {
        public string layerName;
        public List<AudioData> audioDatas;
    }
}
