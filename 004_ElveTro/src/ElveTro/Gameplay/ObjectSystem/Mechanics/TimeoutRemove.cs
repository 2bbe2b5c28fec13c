/*
 * Counts down a timeout read from the "Special Float" param, shows the remaining fraction on a
 * progress bar, and then raises onProcessingDone. After that it removes or deactivates the object
 * according to afterTimeoutAction. The timer starts in Start, is cancelled on disable, and Restart
 * replaces it with a fresh full-length one.
 */
using System;
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class TimeoutRemove : ObjectMechanic
    {
        float timeout;

        public TimeActionAlterable timeoutAction;

        ElveTro.Gameplay.Indicators.ProgressBarIndicator progressBar;

        [SerializeField]
        ActionType afterTimeoutAction;
        
        /// <summary>
        /// Never reports busy, so a running timeout does not block other interactions.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return false;
            }
        }

        private void Awake()
        {
            // Outside play mode the params are not read, leaving timeout at 0.
            if(!Application.isPlaying)
            {
                return;
            }
            progressBar = GetComponentInChildren<ElveTro.Gameplay.Indicators.ProgressBarIndicator>();
            timeout = (float)objectControl.Params["Special Float"];
        }

        //Faza II - after init
        private void Start()
        {
            StartProcessing();
        }

        private void OnDisable()
        {
            timeoutAction?.Cancel();
        }

        void StartProcessing()
        {
            timeoutAction = TimeManager.PutTimeActionAlterable(timeout, (p) => {
                // Shows what remains: p 0.25 draws the bar at 0.75.
                progressBar?.ShowProgressBar(1-p);
            }, OnProcessingDone);
        }

        public void Restart()
        {
            // Only restarts a timer that Start has already created; before that, the call does
            // nothing.
            if (timeoutAction!=null)
            {
                timeoutAction.Cancel();

                timeoutAction = TimeManager.PutTimeActionAlterable(timeout, (p) =>
                {
                    progressBar?.ShowProgressBar(1 - p);
                }, OnProcessingDone);
            }
        }

        public event Action onProcessingDone;
        void OnProcessingDone()
        {
            progressBar?.HideProgressBar();
            onProcessingDone?.Invoke();

            // Only Remove and Inactivate act; any other value leaves the object in place after the
            // event.
            switch (afterTimeoutAction)
            {
                case ActionType.Remove:
                    Destroy(gameObject);
                    break;
                case ActionType.Inactivate:
                    gameObject.SetActive(false);
                    break;
            }
        }
    }
}
