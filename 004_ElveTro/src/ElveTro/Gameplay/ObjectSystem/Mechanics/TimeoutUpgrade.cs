/*
 * Runs a timed upgrade that advances the parent ChainControl when it ends, unless
 * dontGoToNextState is set. Three timers run side by side: a "before" event one second early, a
 * sound event 0.1 s early, and the main timer with progress. For a timeout of 5 they fire at 4 s,
 * 4.9 s and 5 s. Start and each later enable begin the timers, disable cancels all three, and
 * stop/start events bracket every run.
 */
using System;
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class TimeoutUpgrade : ObjectMechanic
    {
        public event Action onProcessingDone;

        float timeout;
        public TimeActionAlterable timeoutAction;
        public TimeActionAlterable timeoutSoundAction;
        public TimeActionAlterable beforeTimeoutAction;

        /// <summary>
        /// Guards OnEnable: it runs before Start on the first activation, when the timers should
        /// not start yet. Start then runs them once itself.
        /// </summary>
        bool isStarted;

        public bool dontGoToNextState;

        ElveTro.Gameplay.Indicators.ProgressBarIndicator progressBar;

        public override bool IsBusy => false;

        private void Awake()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            progressBar = GetComponentInChildren<ElveTro.Gameplay.Indicators.ProgressBarIndicator>();
            timeout = (float)objectControl.Params["Special Float"];
        }

        //Faza II - after init
        private void Start()
        {
            isStarted = true;
            OnEnable();
        }

        private void OnEnable()
        {
                if (isStarted)
                    StartProcessing();
        }

        private void OnDisable()
        {
            beforeTimeoutAction?.Cancel();
            timeoutAction?.Cancel();
            timeoutSoundAction?.Cancel();

            // Reports the stop even when the timers had already finished.
            EM.Trigger(EventTypes.OnStopProcessTimeoutUpgrade, objectControl);


        }

        void StartProcessing()
        {
            EM.Trigger(EventTypes.OnStartProcessTimeoutUpgrade, objectControl);

            // Negative offsets only shift when these fire; the progress bar follows the main timer
            // alone.
            beforeTimeoutAction = TimeManager.PutTimeActionAlterable(timeout-1, null, OnBeforeProcessDone);
            timeoutSoundAction = TimeManager.PutTimeActionAlterable(timeout - 0.1f, null, OnProcessDoneSound);
            timeoutAction = TimeManager.PutTimeActionAlterable(timeout, (p) => {
                progressBar?.ShowProgressBar(1 - p);
            }, OnProcessDone);
        }

        /// <summary>
        /// Cancels all three timers, raises stop and then start, and schedules fresh full-length
        /// timers; unlike TimeoutRemove, it does so even before the first run.
        /// </summary>
        public void Restart()
        {
            beforeTimeoutAction?.Cancel();
            timeoutAction?.Cancel();
            timeoutSoundAction?.Cancel();
            EM.Trigger(EventTypes.OnStopProcessTimeoutUpgrade, objectControl);
            EM.Trigger(EventTypes.OnStartProcessTimeoutUpgrade, objectControl);
            beforeTimeoutAction = TimeManager.PutTimeActionAlterable(timeout - 1, null, OnBeforeProcessDone);
            timeoutSoundAction = TimeManager.PutTimeActionAlterable(timeout - 0.1f, null, OnProcessDoneSound);
            timeoutAction = TimeManager.PutTimeActionAlterable(timeout, (p) => {
                progressBar?.ShowProgressBar(1 - p);
            }, OnProcessDone);
        }

        void OnProcessDone()
        {
            onProcessingDone?.Invoke();
            // Without a ChainControl parent the chain step is skipped, but the event still fires.
            if (!dontGoToNextState)
                GetComponentInParent<ChainControl>()?.NextState();
        }

        void OnProcessDoneSound()
        {
            EM.Trigger(EventTypes.OnAfterProcessTimeoutUpgrade, objectControl.objectId);
        }

        void OnBeforeProcessDone()
        {
            // Stop is raised before Before, one second ahead of the end.
            EM.Trigger(EventTypes.OnStopProcessTimeoutUpgrade, objectControl);
            EM.Trigger(EventTypes.OnBeforeProcessTimeoutUpgrade, objectControl);
        }

        /// <summary>
        /// Each timer is paused only if it exists, so this does nothing before the first run.
        /// </summary>
        public void SetPause(bool isPause)
        {
            if (beforeTimeoutAction != null)
            {
                beforeTimeoutAction.Pause(isPause);
            }
            if (timeoutAction != null)
            {
                timeoutAction.Pause(isPause);
            }
            if (timeoutSoundAction != null)
            {
                timeoutSoundAction.Pause(isPause);
            }
        }

    }
}
