/*
 * Checks the measured frame rate once and, if it is low, offers the player a switch to low
 * quality. CheckSystem calls resultCallback on every path; when it shows the prompt, the call
 * comes only after the player answers. Every path except the already-low-quality one then removes
 * this component.
 */
using UnityEngine;
using ElveTro;
using ElveTro.Analytics;
using ElveTro.Analytics.Data.Events;
using ElveTro.Common.Profile;

public class QualityAnalizerManager : MonoBehaviour, IManager
{

    private int fpsCounter = 0;

    public string ObjectId => "QualityAnalizerManager";

    private void Update()
    {
        // Average frame rate since startup, not the current one, truncated to int: 1800 frames
        // over 60 seconds stores 30.
        fpsCounter = (int)(Time.frameCount / Time.time);
    }

    public void CheckSystem(System.Action resultCallback)
    {
        var qualityData = ProfileManager.GetProfileData<QualityProfileData>();

        // Already in low quality: continue at once, with no prompt and the component kept.
        if (qualityData.isLowQuality)
        {
            resultCallback();
            return;
        }

        // Below 30 the prompt is shown, and messageReceived is saved before the player answers.
        // Yes saves low quality, applies the resolution and raises UpdateResolution, which
        // EnvironmentQualityControl handles; No only continues.
        if (fpsCounter < 30)
        {
            qualityData.messageReceived = true;
            ProfileManager.Save();
            MessageBox.ShowYesNo(Localization.Get("OPTIMIZATION_MESSAGE"), delegate
            {
                AnalyticsManager.SendEvent(new MaxPerformanceEvent
                {
                    fps = fpsCounter
                });
                qualityData.isLowQuality = true;
                ProfileManager.Save();

                ResolutionControl.UpdateResolution();

                EM.Trigger(EventTypes.UpdateResolution);

                resultCallback();
                Destroy(this);
            }, delegate
                                     {
                                         resultCallback();
                                         Destroy(this);
                                     });
        }
        else
        {
            resultCallback();
            Destroy(this);
        }
    }
}
