/*
 * One magic interval: its start time and the ids of the magics it offers.
 */
using System;
using System.Collections.Generic;

namespace ElveTro.Gameplay.MagicSystem
{
    [Serializable]
    public class MagicInterval
    {
        public float startTime;
        public List<string> magicIds;
    }
}
