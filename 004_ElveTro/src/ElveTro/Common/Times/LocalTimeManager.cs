/*
 * Runs timed actions on a private clock that advances by Unity's deltaTime only when Update is
 * called. Put and PutAlterable append an action whose start is the current clock value. Update
 * ticks every action and removes each one whose OnUpdate returns false. Only PutAlterable hands
 * back a handle that can pause, cancel or retime the action.
 */
using System;
using System.Collections.Generic;

namespace ElveTro.Common.Times
{
    public class LocalTimeManager
    {
        private LinkedList<ITimeAction> timeActions = new LinkedList<ITimeAction>();
        /// <summary>
        /// Total seconds added up over Update calls, starting at zero. Every new action measures
        /// its elapsed time from this value.
        /// </summary>
        private float timeNow;

        /// <summary>
        /// An action is queued with start equal to the current clock value. With time 2, complete
        /// runs on the first Update in which the clock has moved at least 2 seconds past that
        /// start.
        /// </summary>
        public void Put(float time, Action<float> callback = null, Action complete = null)
        {
            var timer = new TimeAction(timeNow, time, callback, complete);
            timeActions.AddLast(timer);
        }

        public void Put(float time, Action complete = null)
        {
            var timer = new TimeAction(timeNow, time, null, complete);
            timeActions.AddLast(timer);
        }

        public TimeActionAlterable PutAlterable(float time, Action<float> callback = null, Action complete = null)
        {
            var timer = new TimeActionAlterable(timeNow, time, callback, complete);
            timeActions.AddLast(timer);
            return timer;
        }

        public TimeActionAlterable PutAlterable(float time, Action complete = null)
        {
            var timer = new TimeActionAlterable(timeNow, time, null, complete);
            timeActions.AddLast(timer);
            return timer;
        }

        public void Update()
        {
            timeNow += UnityEngine.Time.deltaTime;
            // The list is walked in the order actions were added.
            LinkedListNode<ITimeAction> node = timeActions.First;
            while (node != null)
            {
                // The next node is read before ticking, so removing the current node does not
                // break the walk. Actions added during a callback are appended at the end and
                // still get ticked this frame.
                var nextNode = node.Next;
                var result = node.Value.OnUpdate(timeNow);
                if (!result)
                    timeActions.Remove(node);
                node = nextNode;
            }
        }
    }
}
