/*
 * Tracks the star rating for the current level and records the result when all quests are
 * complete. Stars start at currentStars, which defaults to 3, and drop to 2 and then 1 on the
 * timer's MarkPassed events. On AllQuestComplete it builds a LevelResult with the elapsed timer
 * seconds truncated to int, stores it through LevelProfileData.PutLevelResult, and then broadcasts
 * it as LevelResult.
 */
using UnityEngine;
using ElveTro.Common.Profile;

namespace ElveTro.Gameplay.LevelResultSystem
{
    public class LevelResultSystem : MonoBehaviour
    {
        [SerializeField] private int currentStars = 3;

        private void Awake()
        {
            EM.StartListening(GameTimerSystem.GameTimerEventTypes.MarkPassed, OnTimeMarkPassed);
            EM.StartListening(QuestSystem.QuestEventTypes.AllQuestComplete, OnAllQuestCompleted);
        }

        private void OnTimeMarkPassed(object data)
        {
            // The warning mark matches neither branch and leaves the stars unchanged.
            var timeIndex = (int) data;
            
            if (timeIndex == GameTimerSystem.GameTimerSystem.TIME_2_MARK)
            {
                currentStars = 2;
            }
            else if (timeIndex == GameTimerSystem.GameTimerSystem.TIME_1_MARK)
            {
                currentStars = 1;
            }
        }

        private void OnAllQuestCompleted()
        {
            var levelProfileData = ProfileManager.GetProfileData<LevelProfileData>();
              
            var oldResult = levelProfileData.GetLevelResult(LoadManager.CurrentLevel);

            var result = new LevelResult
            {
                levelKey = LoadManager.CurrentLevel,
                stars = currentStars,
                time = (int)GameTimerSystem.GameTimerSystem.Time,
                previousResult = oldResult
            };

            // On a repeat play the counts start one above the stored ones, as PutLevelResult counts
            // the completion on the stored entry.
            if (oldResult != null)
            {
                result.completeCount = oldResult.completeCount + 1;
                result.playedCount = oldResult.playedCount + 1;
            }
            
            levelProfileData.PutLevelResult(result);
            // Raised after storing, so listeners such as WinDialog get the result with bestTime
            // already updated.
            EM.Trigger(LevelResultEventTypes.LevelResult, result);
        }
    }
}
