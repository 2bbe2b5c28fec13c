/*
 * Profile section of general settings that Newtonsoft.Json serializes, with full screen and hints
 * on by default.
 */
using Newtonsoft.Json;
using ElveTro.Common.Profile;

namespace ElveTro.Base.Profile
{
    public class CommonSettings : IProfileData
    {
        [JsonProperty] public bool systemCursor;
        [JsonProperty] public bool fullScreen = true;
        [JsonProperty] public bool disableDialogs;
        [JsonProperty] public string language;

        [JsonProperty] public bool hints = true;

        public string ModuleName
        {
            get { return  "Settings"; }
            // Writes are ignored, so the module name always stays "Settings".
            set {}
        }
    }

}
