/*
 * Scene singleton whose Update drives two queues of timed actions. Global actions follow a clock
 * that always advances. Level actions follow a clock that stops while the game is paused. The
 * pause state arrives as a bool through the TimeEvents.Pause event, and level actions are cleared
 * whenever a scene unloads. The static Put methods queue an action that starts at the current
 * value of the matching clock; the Alterable variants also return a handle to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using ElveTro.Common.Generic;

namespace ElveTro.Common.Times
{
    public class TimeManager : SingleObjectInScene<TimeManager>
    {
	    /// <summary>
	    /// Level actions are ticked with timeNow and cleared when any scene unloads.
	    /// </summary>
	    private LinkedList<ITimeAction> levelTimeActions = new LinkedList<ITimeAction>();
	    /// <summary>
	    /// Global actions are ticked with globalTimeNow and survive scene unloads.
	    /// </summary>
	    private LinkedList<ITimeAction> globalTimeActions = new LinkedList<ITimeAction>();

        private bool isPaused;
        /// <summary>
        /// Both clocks start at zero, and neither is ever reset.
        /// </summary>
        private float globalTimeNow;
        private float timeNow;

		protected override void OnAwake()
		{
            // The subscription happens in OnAwake, so pause events raised before this object wakes
            // do not reach it.
            EM.StartListening(TimeEvents.Pause, OnPauseChanged);
            
			// Only the level queue is cleared. Global actions keep running across scene changes.
			SceneManager.sceneUnloaded += (s) =>
            {
                levelTimeActions.Clear();
            };
		}

        private void OnPauseChanged(object data)
        {
            // The cast expects the event payload to be a bool; any other type throws an
            // InvalidCastException.
            isPaused = (bool)data;
        }

        /// <summary>
        /// Reads the field of the live instance, so an instance must exist in the scene.
        /// </summary>
        public static bool IsPaused => instance.isPaused;

        public static void PutTimeAction(float time, Action<float> callback = null, Action complete = null)
        {
            // With no instance in the scene, the request is dropped without any error.
            if (instance == null) return;
            var timer = new TimeAction(SingleObjectInScene<TimeManager>.instance.timeNow, time, callback, complete);
            SingleObjectInScene<TimeManager>.instance.levelTimeActions.AddLast(timer);
        }

        public static void PutTimeAction(float time, Action complete = null)
        {
            if (instance == null) return;
            var timer = new TimeAction(SingleObjectInScene<TimeManager>.instance.timeNow, time, null, complete);
            SingleObjectInScene<TimeManager>.instance.levelTimeActions.AddLast(timer);
        }

        public static TimeActionAlterable PutTimeActionAlterable(float time, Action<float> callback = null, Action complete = null)
        {
            var timer = new TimeActionAlterable(SingleObjectInScene<TimeManager>.instance.timeNow, time, callback, complete);
            SingleObjectInScene<TimeManager>.instance.levelTimeActions.AddLast(timer);
            return timer;
        }

        public static TimeActionAlterable PutTimeActionAlterable(float time, Action complete = null)
        {
            var timer = new TimeActionAlterable(SingleObjectInScene<TimeManager>.instance.timeNow, time, null, complete);
            SingleObjectInScene<TimeManager>.instance.levelTimeActions.AddLast(timer);
            return timer;
        }

        /// <summary>
        /// Global actions keep advancing while the game is paused, which suits timers that must run
        /// while gameplay is paused.
        /// </summary>
        public static void PutTimeGlobalAction(float time, Action<float> callback = null, Action complete = null)
        {
            if (instance == null) return;
            var timer = new TimeAction(SingleObjectInScene<TimeManager>.instance.globalTimeNow, time, callback, complete);
            SingleObjectInScene<TimeManager>.instance.globalTimeActions.AddLast(timer);
        }

        public static void PutTimeGlobalAction(float time, Action complete = null)
        {
            if (instance == null) return;
            var timer = new TimeAction(SingleObjectInScene<TimeManager>.instance.globalTimeNow, time, null, complete);
            SingleObjectInScene<TimeManager>.instance.globalTimeActions.AddLast(timer);
        }

        public static TimeActionAlterable PutTimeGlobalActionAlterable(float time, Action<float> callback = null, Action complete = null)
        {
            // Returns null when there is no instance, so callers should check the result before
            // pausing or canceling.
            if (instance == null) return null;
            var timer = new TimeActionAlterable(SingleObjectInScene<TimeManager>.instance.globalTimeNow, time, callback, complete);
            SingleObjectInScene<TimeManager>.instance.globalTimeActions.AddLast(timer);
            return timer;
        }

        public static TimeActionAlterable PutTimeGlobalActionAlterable(float time, Action complete = null)
        {
            if (instance == null) return null;
            var timer = new TimeActionAlterable(SingleObjectInScene<TimeManager>.instance.globalTimeNow, time, null, complete);
            SingleObjectInScene<TimeManager>.instance.globalTimeActions.AddLast(timer);
            return timer;
        }

        public void Update()
        {
            // timeScale is overwritten every frame from DebugHelperConsts.timeScale. Since
            // deltaTime is scaled by timeScale, that value sets how fast both clocks run.
            UnityEngine.Time.timeScale = DebugHelperConsts.timeScale;
            globalTimeNow += UnityEngine.Time.deltaTime;

            // Global actions are ticked before the pause check, so they run every frame.
            var node = globalTimeActions.First;
            while (node != null)
            {
                var nextNode = node.Next;
                var result = node.Value.OnUpdate(globalTimeNow);
                if (!result)
                    globalTimeActions.Remove(node);
                node = nextNode;
            }
            // While paused, the level clock stays frozen. Level actions neither progress nor
            // complete, and when unpaused they resume from the same elapsed time because timeNow
            // never jumped.
            if (isPaused)
                return;
            timeNow += UnityEngine.Time.deltaTime;

            node = levelTimeActions.First;
            while (node != null)
            {
                // The next node is read before ticking, so the current node can be removed safely
                // during the walk.
                var nextNode = node.Next;
                var result = node.Value.OnUpdate(timeNow);
                if (!result)
                    levelTimeActions.Remove(node);
                node = nextNode;
            }
        }
    }
}
