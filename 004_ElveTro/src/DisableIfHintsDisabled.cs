/*
 * Keeps its GameObject active only while the hints setting is on, re-reading that setting whenever
 * training visibility or user settings change.
 */
using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UserSettingsSystem;

public class DisableIfHintsDisabled : MonoBehaviour
{
    void Awake()
    {
        var settings = ProfileManager.GetProfileData<CommonSettings>();

        gameObject.SetActive(settings.hints);

        // Listening from Awake to OnDestroy, rather than OnEnable to OnDisable, keeps the handler
        // registered while the object is inactive, which lets it switch itself back on.
        EM.StartListening(EventTypes.TrainingVisibilityUpdate, OnVisibilityUpdate);
        EM.StartListening(UserSettingsEventTypes.Changed, OnVisibilityUpdate);
    }

    void OnDestroy()
    {
        EM.StopListening(EventTypes.TrainingVisibilityUpdate, OnVisibilityUpdate);
        EM.StopListening(UserSettingsEventTypes.Changed, OnVisibilityUpdate);
    }

    void OnVisibilityUpdate()
    {
        var settings = ProfileManager.GetProfileData<CommonSettings>();

        gameObject.SetActive(settings.hints);
    }
}
