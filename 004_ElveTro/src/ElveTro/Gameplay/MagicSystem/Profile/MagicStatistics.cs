/*
 * Profile module holding magic usage counters and the list of used magic ids, stored under the
 * fixed name "MagicStatistics". The fields are marked JsonProperty for Newtonsoft serialization,
 * and the ModuleName setter ignores its value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay.MagicSystem.Profile
{
    public class MagicStatistics : IProfileData
    {
        public string ModuleName { get { return "MagicStatistics"; } set { } }

        [JsonProperty] public List<string> usedMagics = new List<string>();
        [JsonProperty] public bool completeMagicWarning;
        [JsonProperty] public int magicUseCount;
        [JsonProperty] public int magicFreezeCount;
        [JsonProperty] public int magicGiveupResourcesCount;
        [JsonProperty] public int magicCandiesGenerationCount;
    }
}
