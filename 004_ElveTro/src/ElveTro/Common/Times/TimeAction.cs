/*
 * One timed action. Each OnUpdate call passes the current clock value. The action reports progress
 * through the callback until time seconds have passed since start, then runs complete once and
 * returns false so its owner removes it. Pause freezes progress, and resuming shifts start forward
 * by the paused span.
 */
using System;
using UnityEngine;

namespace ElveTro.Common.Times
{
    internal struct TimeAction : ITimeAction
    {
        public float start;
        public float time;
        public readonly Action<float> callback;
        public readonly Action complete;
        private float pauseOffsetTime;
        private bool isPaused;

        public float currentTime;
        public float progress;
        private float timeNow;

        public TimeAction(float start, float time, Action<float> callback, Action complete)
        {
            this.start = start;
            this.time = time;
            this.callback = callback;
            this.complete = complete;
            currentTime = 0;
            progress = 0;
            timeNow = 0;
            pauseOffsetTime = 0;
            isPaused = false;

        }

        /// <summary>
        /// Returns true while the action should stay queued.
        /// </summary>
        public bool OnUpdate(float timeNow)
        {
            // The clock value is stored before the pause check, so Pause(false) can measure how
            // long the pause lasted.
            this.timeNow = timeNow;
            if (isPaused)
            {
                return true;
            }

            // Example with start 2 and time 3: it completes once timeNow reaches 5. With time 0,
            // it completes on the first tick and callback never runs.
            if (timeNow - start >= time)
            {
                currentTime = time;
                if (complete != null)
                {
                    try
                    {
                        complete();
                    }
                    catch (Exception e)
                    {
                        // An exception in complete is logged and the action is still removed.
                        Debug.LogError("Не удалось вызвать TimeAction! "+ e);
                    }
                }
                return false;
            }

            currentTime = timeNow - start;
            if (callback != null)
            {
                try
                {
                    // Example: with start 2 and time 3, timeNow 3.5 gives progress 0.5. Progress
                    // is only updated when a callback is set.
                    progress = (timeNow - start) / time;
                    callback(progress);
                }
                catch (Exception exception)
                {
                    Debug.LogError("Не удалось вызвать TimeAction! "+ exception);
                    // An exception in the callback removes the action without running complete.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pausing records the elapsed time. Resuming moves start by the time that passed
        /// meanwhile. Example: start 2, paused at elapsed 1, last tick at 6, gives offset 6-2-1=3,
        /// so start becomes 5 and the elapsed time is 1 again.
        /// </summary>
        public void Pause(bool isPaused)
        {
            this.isPaused = isPaused;
            if (isPaused)
            {
                pauseOffsetTime = currentTime;
            }
            else
            {
                var offset_pause = timeNow - start - pauseOffsetTime;
                if (offset_pause > 0)
                {
                    start += offset_pause;
                }
            }
        }
    }
}
