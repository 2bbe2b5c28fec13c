/*
 * Keeps per-level results in the profile under the fixed module name "LevelsStatistics",
 * serialising the private list through JsonProperty. PutLevelResult either adds a new entry for
 * LoadManager.CurrentLevel or merges the new run into the stored one.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay.LevelResultSystem
{
    public class LevelProfileData : IProfileData
    {
        [JsonProperty]
        private List<LevelResult> levelResults = new List<LevelResult>();

        [JsonIgnore]
        public IEnumerable<LevelResult> LevelResults => levelResults;

        public int CompleteLevelsCount => levelResults.Count;

        public string ModuleName
        {
            get => "LevelsStatistics";
            // The setter ignores its value, so the name cannot change.
            set {}
        }

        /// <summary>
        /// Returns the first entry with a matching key, or null when none matches.
        /// </summary>
        public LevelResult GetLevelResult(string key) => levelResults.FirstOrDefault(x => x.levelKey == key);

        public IEnumerable<LevelResult> Find(System.Func<LevelResult, bool> expression) => levelResults.Where(expression);

        private void AddLevelResult(LevelResult levelResult)
        {
            levelResults.Add(levelResult);
        }

        public void PutLevelResult(LevelResult result)
        {
            // The entry is found by the current level, not by result.levelKey.
            var oldResult = GetLevelResult(LoadManager.CurrentLevel);

            if (oldResult == null)
            {
                // On a first completion the incoming result itself is stored: bestTime starts at
                // this run's time, completeCount goes up by one, and playedCount is left as given.
                result.bestTime = result.time;
                ++result.completeCount;
                AddLevelResult(result);
                return;
            }

            // Stars only go up. For example, if the stored value is 2 and the new one is 3,
            // previousStars becomes 2 and the stored value becomes 3; a lower score leaves both
            // unchanged.
            if (oldResult.stars < result.stars)
            {
                result.previousStars = oldResult.stars;
                oldResult.stars = result.stars;
            }

            // A lower time is better, so bestTime takes the smaller value.
            if (oldResult.bestTime > result.time)
            {
                oldResult.bestTime = result.time;
            }

            // The incoming result is not stored on a repeat play; it only carries the updated best
            // time for display. The stored entry counts the new completion and play.
            result.bestTime = oldResult.bestTime;
            ++oldResult.completeCount;
            ++oldResult.playedCount;
        }
    }
}
