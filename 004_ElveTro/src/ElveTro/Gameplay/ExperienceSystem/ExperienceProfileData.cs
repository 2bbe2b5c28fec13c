/*
 * Holds the saved experience: one best record per level and the running mainScore, plus the
 * current and previous records of the level just played, which Newtonsoft skips when saving. On
 * each LevelLoaded, OnLevelLoaded points currentLevelExp at the saved entry for the loaded level.
 * It becomes null when the list has no entry for that level, and it is left as it was when there
 * is no list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay.ExperienceSystem
{
    public class ExperienceProfileData : IProfileData
    {
        [JsonIgnore]
        public LevelExperience currentLevelExp;
        
        [JsonIgnore] 
        public LevelExperience previousLevelExp;
        
        public List<LevelExperience> levelsExp;

        public int mainScore;
        
        public string ModuleName
        {
            get { return "Experience"; }
        }

        /// <summary>
        /// Every construction subscribes, including Newtonsoft deserialization, which uses this
        /// parameterless constructor.
        /// </summary>
        public ExperienceProfileData()
        {
            EM.StartListening(EventTypes.LevelLoaded, OnLevelLoaded);
        }

        private void OnLevelLoaded(object data)
        {
            string levelKey = LoadManager.CurrentLevel;

            if (levelsExp != null)
            {
                currentLevelExp = levelsExp.Find(x => x.levelKey == levelKey);
            }
        }
    }

    public class LevelExperience
    {
        public string levelKey;
        public int score;
        public int timeScore;
        public int stockScore;
        public int spendScore;
    }
}
