/*
 * Reference wrapper around a TimeAction struct. A caller holding it can lengthen, shorten, shift,
 * pause or cancel an action that is already queued. Its OnUpdate reports false once the action is
 * canceled or its inner action has finished.
 */
using System;

namespace ElveTro.Common.Times
{
    public class TimeActionAlterable : ITimeAction
    {
        /// <summary>
        /// This is a struct field, so the methods below change this single stored copy and the next
        /// tick sees the change.
        /// </summary>
        private TimeAction timeAction;
        public bool IsCanceled { get; private set; }
        public float Time => timeAction.time;
        public float CurrentTime => timeAction.currentTime;
        public float StartTime => timeAction.start;
        public float Progress => timeAction.progress;

        public TimeActionAlterable(float start, float time, Action<float> callback, Action complete)
        {
            timeAction = new TimeAction(start, time, callback, complete);
        }

        /// <summary>
        /// A negative value shortens the duration, but never below 0. If the new duration is less
        /// than the elapsed time, the action completes on the next tick.
        /// </summary>
        public void AddTime(float reduceValue)
        {
            timeAction.time += reduceValue;
            if (timeAction.time < 0)
                timeAction.time = 0;
        }

        /// <summary>
        /// Moving start later delays completion by the same amount. Moving it earlier brings
        /// completion forward.
        /// </summary>
        public void AddStartTime(float reduceValue)
        {
            timeAction.start += reduceValue;
        }
        
        public void SetTime(float newTime)
        {
            timeAction.time = newTime;
        }

        public void Pause(bool isPaused)
        {
            timeAction.Pause(isPaused);
        }

        /// <summary>
        /// The next tick returns false before the inner action runs, so complete is not called.
        /// </summary>
        public void Cancel()
        {
            IsCanceled = true;
        }

        public bool OnUpdate(float timeNow)
        {
            return !IsCanceled && timeAction.OnUpdate(timeNow);
        }
    }
}
