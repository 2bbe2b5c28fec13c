/*
 * Profile data holding one JSON-serialized LevelComplexity value, reported under the module name
 * GameplayProfileData.
 */
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay
{
    public class GameplayProfileData : IProfileData
    {
        [JsonProperty]
        public LevelComplexity levelComplexity;

        public string ModuleName => "GameplayProfileData";
    }
}
