/*
 * Minimap progress stored as JSON-serialized profile data under the module name
 * MinimapProfileSettings. collectedSlices holds bought slice indices as decimal strings such as
 * "0" and "1". usedStars is the total already spent, which MinimapNewController subtracts from the
 * stars earned across levels.
 */
using System.Collections.Generic;
using ElveTro.Common.Profile;
using Newtonsoft.Json;

namespace ElveTro.Minimap
{
    public class MinimapProfileSettings : IProfileData
    {
        [JsonProperty]
        public bool isComplete = false;

        [JsonProperty]
        public bool mapCollapsed = false;

        [JsonProperty]
        public List<string> collectedSlices = new List<string>();

        /// <summary>
        /// Показать анимируемые куски миникарты.
        /// </summary>
        [JsonProperty]
        public List<string> animatedSlices = new List<string>();

        /// <summary>
        /// Обучения на миникарте отыграно.
        /// </summary>
        [JsonProperty]
        public bool minimapTrainingComplete = false;

        [JsonProperty]
        public int usedStars = 0;

        [JsonProperty]
        public bool isTrainingOnMapComplite = false;

        public string ModuleName => "MinimapProfileSettings";
    }
}
