/*
 * Counts elapsed level time and turns it into timer marks, keeping the time in static state that
 * other code reads through Time and IsPaused. Start resets the time, subscribes to level-result,
 * pause, dialog-visibility and game-mode events, then starts a TimeManager action chosen by the
 * profile's level complexity. Each progress callback turns progress into elapsed seconds, updates
 * the timer view and advances a mark state machine that raises MarkPassed for the warning, 2 and 1
 * marks in that order. Only Hard complexity raises Timeout when its action ends. A level result
 * cancels the action, and destroying the component cancels and clears it.
 */
using UnityEngine;
using ElveTro.Gameplay.GameTimerSystem.UI;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;

namespace ElveTro.Gameplay.GameTimerSystem
{
    public class GameTimerSystem : MonoBehaviour
    {
        /// <summary>
        /// These indices are both the MarkPassed payload and the states of currentMark;
        /// LevelResultSystem maps TIME_2_MARK to 2 stars and TIME_1_MARK to 1 star.
        /// </summary>
        public const int TIME_WARNING_MARK = 0;
        public const int TIME_2_MARK = 1;
        public const int TIME_1_MARK = 2;
        
        /// <summary>
        /// Terminal state: once currentMark holds it, the callbacks skip all mark checks.
        /// </summary>
        private const int END_MARK = -1;

        /// <summary>
        /// This is not reset when StartTimer runs again after a game mode change, so marks already
        /// passed are not raised a second time.
        /// </summary>
        private int currentMark = TIME_WARNING_MARK;

        /// <summary>
        /// Static, so any code can read elapsed seconds without a reference. The field also
        /// outlives this component, which is why Start sets it back to zero.
        /// </summary>
        private static float time;
        /// <summary>
        /// Only OnPause writes this; pauses caused by dialog visibility go straight to the action
        /// and leave this flag as it was.
        /// </summary>
        private static bool isPaused;

        /// <summary>
        /// The running action is static so that the static Pause and IncreaseTime can reach it.
        /// </summary>
        private static TimeActionAlterable timeAction;

        public static float Time => time;

        public static bool IsPaused => isPaused;

        private void Start()
        {
            time = 0f;
            EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);
            EM.StartListening(GameTimerEventTypes.Pause, OnPause);
            
            EM.StartListening(UIEventTypes.UIDialogVisibileChanged, OnUIDialogVisibileChanged);
            
            StartTimer();

            EM.StartListening(EventTypes.GameModeChanged, OnGameModeChanged);
        }

        private void OnGameModeChanged()
        {
            // The old action is cancelled first so that two actions do not both write the shared
            // time.
            timeAction?.Cancel();
            StartTimer();
        }

        private void StartTimer()
        {
            var profileData = ProfileManager.GetProfileData<GameplayProfileData>();
            var timerView = UIManager.GetController<GameTimerView>();
            // NONE has no time table. Its branch below only counts elapsed time, with the view
            // hidden and no marks.
            if (profileData.levelComplexity != LevelComplexity.NONE)
            {
                var levelTimes = LevelTimesHelper.GetTimesByComplexity(profileData.levelComplexity);
                var doubleTime = LevelTimesHelper.GetDoubleTime(profileData.levelComplexity);
               
                // A zero timeout means no timer: the view is hidden and no action starts, so time
                // is not updated and no mark or timeout fires.
                if (levelTimes.timeout == 0)
                {
                    timerView.gameObject.SetActive(false);
                    return;
                }
                
                timerView.InitTimer(levelTimes.timeout, levelTimes.time1, levelTimes.time2, doubleTime);
                if (profileData.levelComplexity == LevelComplexity.Hard)
                {
                    // On Hard the action lasts exactly timeout seconds. currentTime is the time
                    // left: with timeout 300 and p 0.25 it is 225, so the view shows 225 and time
                    // becomes 75 elapsed.
                    timeAction = TimeManager.PutTimeActionAlterable(levelTimes.timeout, p =>
                    {
                        var currentTime = levelTimes.timeout * (1f - p);
                        timerView.Time = currentTime;
                        time = levelTimes.timeout - currentTime;

                        if (currentMark != END_MARK)
                        {
                            // The warning fires 30 seconds before time2; for example, with time2
                            // 120 it fires at 90 elapsed. Because of the else-if chain, at most
                            // one mark advances per callback.
                            if (currentMark == TIME_WARNING_MARK && time >= levelTimes.time2 - 30)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_WARNING_MARK);
                                currentMark = TIME_2_MARK;
                            }
                            else if (currentMark == TIME_2_MARK && time >= levelTimes.time2)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_2_MARK);
                                currentMark = TIME_1_MARK;
                            }
                            else if (currentMark == TIME_1_MARK && time >= levelTimes.time1)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_1_MARK);
                                currentMark = END_MARK;
                            }
                        }

                    }, OnTimeOut);
                }
                else
                {
                    // Other complexities run a fixed 10000-second action, so the timeout does not
                    // end the level. Elapsed time keeps growing past it.
                    timeAction = TimeManager.PutTimeActionAlterable(10000, p =>
                    {
                        var currentTime = 10000 * (1f - p);
                        var transformedTime = 10000 - currentTime;
                        var timerFrame = levelTimes.timeout - transformedTime;
                        // The view counts down from timeout and stops being updated once the value
                        // would go negative. For example, with timeout 300 and 310 elapsed,
                        // timerFrame is -10 and the view keeps its last value.
                        if (timerFrame >= 0)
                        {
                            timerView.Time = timerFrame;    
                        }
                        time = 10000 - currentTime;

                        if (currentMark != END_MARK)
                        {
                            if (currentMark == TIME_WARNING_MARK && time >= levelTimes.time2 - 30)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_WARNING_MARK);
                                currentMark = TIME_2_MARK;
                            }
                            else if (currentMark == TIME_2_MARK && time >= levelTimes.time2)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_2_MARK);
                                currentMark = TIME_1_MARK;
                            }
                            else if (currentMark == TIME_1_MARK && time >= levelTimes.time1)
                            {
                                EM.Trigger(GameTimerEventTypes.MarkPassed, TIME_1_MARK);
                                currentMark = END_MARK;
                            }
                        }

                    }, OnTimeOut);
                }
            }
            else
            {
                // Without a complexity the action still tracks elapsed time so Time stays
                // meaningful, but no marks are checked.
                timeAction = TimeManager.PutTimeActionAlterable(10000, p =>
                {
                    var currentTime = 10000 * (1f - p);
                    time = 10000 - currentTime;
                }, OnTimeOut);
                timerView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Pauses or resumes the action directly without touching isPaused. The payload must be a
        /// bool, or the cast throws.
        /// </summary>
        private void OnUIDialogVisibileChanged(object data)
        {
            Pause((bool)data);
        }
 
        private void OnDestroy()
        {
            if (timeAction != null)
            {
                timeAction.Cancel();
                timeAction = null;
            }
        }

        private void OnPause(object data)
        {
            // The assignment stores the flag in the static field and passes the same value on.
            Pause(isPaused = (bool)data);
        }
        
        /// <summary>
        /// The parameter shadows the static field; this method only forwards the value to the
        /// action.
        /// </summary>
        private static void Pause(bool isPaused)
        {
            timeAction?.Pause(isPaused);
        }

        /// <summary>
        /// Does nothing when no action exists, as with a zero timeout.
        /// </summary>
        public static void IncreaseTime(float time)
        {
            timeAction?.AddTime(time);
        }
        
        /// <summary>
        /// Actions that are not Hard end silently when they finish.
        /// </summary>
        private void OnTimeOut()
        {
            if(ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity == LevelComplexity.Hard)
                EM.Trigger(GameTimerEventTypes.Timeout);
        }
        
        private void OnLevelResult(object data)
        {
            // Stops further progress callbacks and marks once the level ends. The reference is
            // kept, so later Pause or IncreaseTime calls still reach the cancelled action.
            timeAction?.Cancel();       
        }
    }
}
