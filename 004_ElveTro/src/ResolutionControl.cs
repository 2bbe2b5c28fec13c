using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;

/// <summary>
/// Applies the screen mode from the profile: fullscreen from CommonSettings, a lower resolution
/// when QualityProfileData.isLowQuality is set.
/// </summary>
public static class ResolutionControl
{
    private static readonly ScreenResolution normal = new ScreenResolution { width = 1920, height = 1080 };
    private static readonly ScreenResolution low = new ScreenResolution { width = 1280, height = 720 };

    public static void UpdateResolution()
    {
        var resolution = ProfileManager.GetProfileData<QualityProfileData>().isLowQuality ? low : normal;
        Screen.SetResolution(resolution.width, resolution.height, ProfileManager.GetProfileData<CommonSettings>().fullScreen);
    }
}
