/*
 * Plain data record of one level's outcome, serialised with Newtonsoft. previousResult is excluded
 * from the JSON, so it links to the earlier entry only at runtime.
 */
using Newtonsoft.Json;

namespace ElveTro.Gameplay.LevelResultSystem
{
    public class LevelResult
    {
        [JsonProperty]
        public string levelKey;
        
        [JsonProperty]
        public int time;
        
        [JsonProperty]
        public int bestTime;
        
        [JsonProperty]
        public int previousStars;
        
        [JsonProperty]
        public int stars;
        
        [JsonProperty]
        public int completeCount;

        [JsonIgnore] 
        public LevelResult previousResult;

        [JsonProperty]
        public int playedCount;
    }
}
