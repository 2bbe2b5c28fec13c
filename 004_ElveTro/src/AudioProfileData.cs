/*
 * Audio settings stored with the profile as JSON, both volumes defaulting to 0.3, under module
 * name AudioModule.
 */
using Newtonsoft.Json;
using ElveTro.Common.Profile;

public class AudioProfileData : IProfileData
{
    public string ModuleName
    {
        get { return "AudioModule"; }
    }

    [JsonProperty]
    public float soundsVolume = 0.3f;

    [JsonProperty]
    public float musicVolume = 0.3f;
}
