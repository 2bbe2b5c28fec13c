/*
 * Lets the player pay the object's "Take Resources" to add "Special Int" to the shared game timer.
 * The cost is deducted when the action is approved and returned if the queued action is cancelled.
 * OnStartUsing runs a timer, scaled by UsingTimeMultiplier, that drives the using effect and the
 * progress bar and ends in OnEndUsing. The timer increase happens in OnUsingProcessDone. After
 * use, afterActivationAction decides whether the object is destroyed, deactivated or left in
 * place.
 */
using ElveTro.Audio;
using ElveTro.Common;
using ElveTro.Common.Attributes;
using ElveTro.Common.Times;
using ElveTro.Gameplay.Effects;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;
using UnityEngine;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Объект увеличивает общий таймер при активации.
    /// </summary>
    public class IncreaseTime : InteractableMechanic, IUsingTimeMultiplier
    {
        [ReadOnlyInInspector]
        [SerializeField]
        private float usingTimeMultiplier = 1f;

        [SerializeField]
        private ActionType afterActivationAction;
        
        private ObjectResources takeResources;
        /// <summary>
        /// Stays 0 when "Special Int" is not an int, so OnUsingProcessDone then adds nothing.
        /// </summary>
        private int increaseTime;
        private float usingTime;
        private TimeActionAlterable usingAction;
        private ProgressBarIndicator progressBar;
        public float UsingTimeMultiplier
        {
            // Super speed debug mode multiplies by zero, which gives zero-length uses.
            get => usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1);
            set
            {
                usingTimeMultiplier = value;
                // Retimes a use already running. For example, usingTime 8 and value 0.5 give 4.
                usingAction?.SetTime(usingTime * UsingTimeMultiplier);
            }
        }
        
        public override bool CanUse
        {
            get
            {
                // Checked by the base OnMouseDown after PreProcessActivation. When it fails,
                // ErrorObjectClick is raised and OnActionUnapproved shows the missing-resources
                // tooltip.
                return ResourceSystem.ResourceSystem.CheckResources(takeResources);
            }
        }
        
        protected override bool UpdateSelectionByResources
        {
            get
            {
                // Only objects that have a cost subscribe to resource updates to refresh their
                // highlight (see the base OnEnable).
                return takeResources != null;
            }
        }

        private PlayUsingEffect usingEffect;

        protected override void OnAwake()
        {
            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            usingEffect = GetComponentInChildren<PlayUsingEffect>();
            takeResources = objectControl.Params["Take Resources"] as ObjectResources;
            // Unboxing cast: this throws unless "Using Time" holds a boxed float.
            usingTime = (float)objectControl.Params["Using Time"];
            if (objectControl.Params["Special Int"] is int)
            {
                increaseTime = (int)objectControl.Params["Special Int"];
            }
        }

        protected override void OnSelectionApproved()
        {
            tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takes: takeResources);
        }

        protected override void OnActionApproved()
        {
            // Resources are taken at approval, before use starts; OnActionCanceled puts the same
            // amount back.
            ResourceSystem.ResourceSystem.GetResources(takeResources);
        }

        protected override void OnActionUnapproved()
        {
            tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takes: takeResources, isMissing: true);
        }

        public override void OnStartUsing()
        {
            base.OnStartUsing();
            usingEffect?.Play(usingTime * UsingTimeMultiplier);
            usingAction = TimeManager.PutTimeActionAlterable(usingTime * UsingTimeMultiplier,(p => {
                progressBar?.ShowProgressBar(p);
            } ), OnEndUsing);
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            ResourceSystem.ResourceSystem.PutResources(takeResources);
        }
        
        protected override void OnEndUsing()
        {
            // Cleared first, so a later UsingTimeMultiplier change does not retime a finished
            // action.
            usingAction = null;
            base.OnEndUsing();
            progressBar?.HideProgressBar();
            switch (afterActivationAction)
            {
                case ActionType.Remove:
                    // Destroy takes effect at the end of the frame, so template.Position can still
                    // be read on the next line.
                    Destroy(gameObject);
                    EffectLauncher.ShowDisappearEffect(template.Position);
                    break;
                case ActionType.Inactivate:
                    // ActionType values other than Remove and Inactivate leave the object active
                    // for another use.
                    gameObject.SetActive(false);
                    break;
            }
        }
        
        public override void OnUsingProcessDone()
        {
            GameTimerSystem.GameTimerSystem.IncreaseTime(increaseTime);
        }
    }
}
