using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Common.UserSettingsSystem;

public class EnvironmentQualityControl : MonoBehaviour
{
    private void Awake()
    {
        // Subscribes before the first refresh so that later Changed and quality (UpdateResolution)
        // events re-apply the quality setting. The direct call covers the state at load time.
        EM.StartListening(UserSettingsEventTypes.Changed, UpdateVisible);
        EM.StartListening(EventTypes.UpdateResolution, UpdateVisible);
        UpdateVisible();
    }

    private void OnDestroy()
    {
        EM.StopListening(UserSettingsEventTypes.Changed, UpdateVisible);
        EM.StopListening(EventTypes.UpdateResolution, UpdateVisible);
    }

    private void UpdateVisible()
    {
        var data = ProfileManager.GetProfileData<QualityProfileData>();

        // This object is shown only in normal quality. Low quality hides it and also stops
        // SpriteSkew updates.
        gameObject.SetActive(!data.isLowQuality);
        SpriteSkew.CanSkiwUpdate = !data.isLowQuality;
    }
}
