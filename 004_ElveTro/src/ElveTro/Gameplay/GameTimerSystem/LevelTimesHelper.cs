/*
 * Resolves the current level's time thresholds for a difficulty from LevelTimeSettings. Both
 * lookups log an error and return zeros when the level has no row. They also return zeros, without
 * logging, for a difficulty other than Normal or Hard.
 */
namespace ElveTro.Gameplay.GameTimerSystem
{
    /// <summary>
    /// The constructor takes timeout first, unlike the field order, so arguments go by that
    /// position.
    /// </summary>
    public struct LevelTimesResult
    {
        public readonly float time1;
        public readonly float time2;
        public readonly float timeout;

        public LevelTimesResult(float timeout, float time1, float time2)
        {
            this.timeout = timeout;
            this.time1 = time1;
            this.time2 = time2;
        }
    }

    public static class LevelTimesHelper
    {
        public static LevelTimesResult GetTimesByComplexity(LevelComplexity complexity)
        {
            LevelTimes times = SGContainer.Get<LevelTimeSettings>().Get(LoadManager.CurrentLevel);

            if ( times == null )
            {
                UnityEngine.Debug.LogError("Не найдены значения времени для уровня!");
                // default has all three times at 0; in ExperienceSystem that gives no time score.
                return default;
            }

            if ( complexity == LevelComplexity.Normal )
            {
                return new LevelTimesResult(times.NormalTimeOut, times.NormalTime1, times.NormalTime2);
            }

            if ( complexity == LevelComplexity.Hard )
            {
                return new LevelTimesResult(times.HardTimeOut, times.HardTime1, times.HardTime2);
            }

            return default;
        }
        

        public static float GetDoubleTime(LevelComplexity complexity)
        {
            LevelTimes times = SGContainer.Get<LevelTimeSettings>().Get(LoadManager.CurrentLevel);

            if ( times == null )
            {
                UnityEngine.Debug.LogError("Не найдены значения времени для уровня!");
                return default;
            }

            if ( complexity == LevelComplexity.Normal )
            {
                return times.NormalDouble;
            }

            if ( complexity == LevelComplexity.Hard )
            {
                return times.HardDouble;
            }

            return 0;
        }
    }
}
