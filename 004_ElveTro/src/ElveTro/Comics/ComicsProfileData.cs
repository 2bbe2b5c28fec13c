/*
 * Saved comics progress, written by Json.NET: tutorial flags, total pictures collected, and one
 * unlock step per page.
 */
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Comics {
    public class ComicsProfileData : IProfileData {
        public string ModuleName {
            get {
                return "ComicsProfileData";
            }
        }

        [JsonProperty]
        public bool isTutorialComplete;
        [JsonProperty]
        public bool isTrainingOnMapComplite;
        [JsonProperty]
        public int paintCount;

        /// <summary>
        /// Three pages by default. Each step indexes ComicsSettings.pageCosts and a page's images.
        /// </summary>
        [JsonProperty]
        public int[] unlockedIndexs = new int[3];
    }
}
