/*
 * Counts a play of the current level when the game timer's Timeout event fires, and turns that
 * timeout into a Lose event only on Hard complexity.
 */
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.LoseSystem
{
    public class TimeoutLoseSystem : MonoBehaviour
    {
        void Start()
        {
            EM.StartListening(GameTimerEventTypes.Timeout, OnTimeOut);
        }

        protected virtual void OnTimeOut()
        {
            var gameplay = ProfileManager.GetProfileData<GameplayProfileData>();
            var result = ProfileManager.GetProfileData<LevelProfileData>().GetLevelResult(LoadManager.CurrentLevel);
            // A level with no stored result is not counted. The count rises on every complexity,
            // before the Lose check runs.
            if (result != null)
                ++result.playedCount;

            // On other complexities a timeout does not trigger Lose here.
            if (gameplay.levelComplexity == LevelComplexity.Hard)
                EM.Trigger(LoseEventTypes.Lose);
        }
    }
}
