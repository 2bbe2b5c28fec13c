/*
 * Profile data stored under the fixed module name MapZoom, with JSON fields for camera size,
 * camera position and whether the scroll training was shown.
 */
using Newtonsoft.Json;

namespace ElveTro.Common.UI
{
    public class MapZoomProfileData : ElveTro.Common.Profile.IProfileData
    {
        public string ModuleName { get => "MapZoom"; set { } }
        [JsonProperty]
        public float cameraSize = -1000;
        [JsonProperty]
        public float xPos = -1000;
        [JsonProperty]
        public float yPos = -1000;
        [JsonProperty]
        public float zPos = -1000;

        [JsonProperty]
        public bool scrollTrainingShowed = false;
    }
}
