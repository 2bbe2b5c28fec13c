/*
 * Runs a recharge timer on a producing object and, when the timer completes, activates a child
 * product object that the player then collects; each collection of that product, reported by its
 * Collect.onEndUsing, starts the timer again. When play-mode enabling happens, it first looks for
 * an earlier product still on the field: the product of the Generate on the chain's previous
 * state, or else the last child recorded by ConstructionResources. If it finds one, it waits for
 * that product to be collected instead of starting right away. StartProcessing drives the recharge
 * animation and a TimeActionAlterable whose progress feeds the progress bar and whose completion
 * calls GenerateObject. GenerateObject shows the product, records it in
 * ConstructionResources.lastChildObject and raises onGenerateDone. StartLongProcessing and
 * UndoLongProcessing swap the running timer for a long or a normal duration.
 */
using System;
using ElveTro.Animation;
using ElveTro.Common.Attributes;
using ElveTro.Common.Times;
using ElveTro.Gameplay.Indicators;
using ElveTro.UI;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectBehaviourSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Because of ExecuteInEditMode, Awake, Start and OnEnable also run in the editor. Each of them
    /// checks Application.isPlaying, so outside play mode only the product's visibility is toggled.
    /// </summary>
    [ExecuteInEditMode]
    public class Generate : ObjectMechanic, IRechargeTimeMultiplier
    {
        [SerializeField]
        private bool stretchRechargeAnimation = true;
        /// <summary>
        /// Scales rechargeTime. Set it through RechargeTimeMultiplier so that a timer already
        /// running is retimed as well.
        /// </summary>
        [ReadOnlyInInspector]
        [SerializeField]
        private float rechargeTimeMultiplier = 1f;
        [SerializeField]
        private ObjectControl generateObject;

        /// <summary>
        /// Product from elsewhere (the previous chain state or ConstructionResources) whose
        /// collection this component waits for. StartProcessing unsubscribes from it and clears it
        /// on the first collection.
        /// </summary>
        private Collect exchangeGenerateObject;

        private bool isProcessGenerate = false;
        
        private float rechargeTime;

        /// <summary>
        /// Set by StartLongProcessing and cleared by UndoLongProcessing. While it is true,
        /// StartProcessing switches to the long timer instead of the normal recharge.
        /// </summary>
        private bool isBadHarvest;
        
        private TimeActionAlterable rechargeAction;
        
        private bool isStarted = false;

        /// <summary>
        /// Once a product has been shown, play-mode OnDisable leaves it active, so it stays on the
        /// field after this component is disabled.
        /// </summary>
        private bool wasGenerated;
        
        private ProgressBarIndicator progressBar;

        /// <summary>
        /// Reports the object as not busy even while a recharge is running.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return false;
            }
        }

        public event Action onGenerateDone;

        public float RechargeTimeMultiplier
        {
            // Super recharge debug mode multiplies by zero, so timers started through this getter
            // get zero duration. For example, rechargeTime 20 with multiplier 1.5 gives 30
            // normally and 0 in that mode.
            get => rechargeTimeMultiplier * (DebugHelperConsts.IsSuperRechargeMode ? 0 : 1);
            set
            {
                rechargeTimeMultiplier = value;
                // Retimes a recharge already in progress. For example, rechargeTime 20 and value
                // 0.5 set it to 10.
                rechargeAction?.SetTime(rechargeTime * rechargeTimeMultiplier);
            }
        }

        private void Awake()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            // Unboxing cast: this throws unless the "Recharge Time" param holds a boxed float.
            rechargeTime = (float)objectControl.Params["Recharge Time"];
            // This subscription lasts for the component's lifetime, so every collection of the own
            // product calls StartProcessing. That method ignores the call while this component is
            // not active and enabled.
            generateObject.GetComponent<Collect>().onEndUsing += StartProcessing;
        }
        
        private void Start()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            // Unity calls OnEnable before Start, when isStarted was still false and the play-mode
            // logic was skipped. Setting the flag and calling OnEnable here runs that logic once
            // everything is initialised.
            isStarted = true;
            ResetAnimator();
            OnEnable();
        }

        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                generateObject.gameObject.SetActive(true);
                return;
            }
            if (isStarted)
            {
                // Chain handoff: if the previous state of this object also had a Generate whose
                // product is still active and enabled, that product is adopted, and its collection
                // will start this state's recharge.
                var chainControl = GetComponentInParent<ChainControl>();
                if (chainControl != null)
                {
                    ObjectBehaviour previousState = chainControl.GetPreviousState(objectControl);
                    if (previousState != null)
                    {
                        var previousGenerate = previousState.GetComponent<Generate>();
                        if (previousGenerate != null && previousGenerate.generateObject.isActiveAndEnabled)
                        {
                            exchangeGenerateObject = previousGenerate.generateObject.GetComponent<Collect>();
                            if (exchangeGenerateObject != null)
                            {
                                exchangeGenerateObject.onEndUsing += StartProcessing;
                            }
                        }
                    }
                }

                // An adopted product whose object is still active means there is something to
                // collect, so no new recharge starts. An inactive one is dropped.
                if (exchangeGenerateObject != null)
                {
                    if (exchangeGenerateObject.gameObject.activeSelf)
                    {
                        return;
                    }
                    else
                    {
                        exchangeGenerateObject = null;
                    }
                }

                // With no product from the chain, fall back to whatever ConstructionResources last
                // recorded.
                if (exchangeGenerateObject == null)
                {
                    CheckResourceForConstruction();
                }

                // A Collect found through ConstructionResources suspends the recharge without
                // checking whether it is active.
                if (exchangeGenerateObject != null)
                {
                    return;
                }
                // Nothing pending to collect: hide the own product and start the recharge
                // immediately.
                generateObject.gameObject.SetActive(false);
                StartProcessing();
            }
        }

        /// <summary>
        /// Reads lastChildObject, which GenerateObject sets when a product appears and
        /// StartProcessing clears when processing starts. A Collect found there gets
        /// StartProcessing attached as its end-of-use handler.
        /// </summary>
        private void CheckResourceForConstruction()
        {
            var constructorResources = GetComponentInParent<ConstructionResources>();
            if (constructorResources != null && constructorResources.lastChildObject != null)
            {
                exchangeGenerateObject = constructorResources.lastChildObject.GetComponent<Collect>();
                if (exchangeGenerateObject != null)
                {
                    exchangeGenerateObject.onEndUsing += StartProcessing;
                }
            }
        }

        private void OnDisable()
        {
            if (Application.isPlaying)
            {
                // Cancelling the pending timer keeps GenerateObject from firing while the
                // component is disabled.
                rechargeAction?.Cancel();
            }
            else
            {
                generateObject.gameObject.SetActive(false);
            }

            if (wasGenerated)
            {
                return;
            }
            generateObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// The product is destroyed together with this component. Edit mode needs DestroyImmediate
        /// because Destroy cannot be used outside play mode.
        /// </summary>
        private void OnDestroy()
        {
            if (generateObject != null)
            {
                if (Application.isPlaying)
                {
                    Destroy(generateObject.gameObject);
                }
                else
                {
                    DestroyImmediate(generateObject.gameObject);
                }
            }
        }

        private void ResetAnimator()
        {
            if (stretchRechargeAnimation)
            {
                var animator = GetComponentInChildren<Animator>();
                if (animator != null)
                {
                    // Ratio of clip length to recharge time. For example, a 2 s recharge clip and
                    // a rechargeTime of 10 give RechargeSpeed 0.2, so one pass of the clip spans
                    // the whole recharge. The multiplier is not included.
                    float stretchCoef = animator.GetAnimationLength(objectControl.ObjectId + "_recharge") / rechargeTime;
                    // Turning the Animator's object off and on restarts the Animator before the
                    // speed parameter is written.
                    animator.gameObject.SetActive(false);
                    animator.gameObject.SetActive(true);
                    animator.SetFloat("RechargeSpeed", stretchCoef);
                }
            }
        }

        private void StartProcessing()
        {
            // Collection events still arrive through the Awake subscription while this state is
            // inactive, and they are ignored here.
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (exchangeGenerateObject != null)
            {
                // The subscription to an external product is one-shot; afterwards only the own
                // product's collection restarts processing.
                exchangeGenerateObject.onEndUsing -= StartProcessing;
                exchangeGenerateObject = null;
            }
            var constructorResources = GetComponentInParent<ConstructionResources>();
            if (constructorResources != null)
            {
                // Clearing the record stops another Generate under the same construction from
                // waiting on a product that has just been collected.
                constructorResources.lastChildObject = null;
            }
            
            if (isBadHarvest)
            {
                StartLongProcessing();
                return;
            }

            var animator = GetComponentInChildren<Animator>();
            
            if (animator != null)
            {
                // A zero speed would freeze the recharge clip, so the stretch is applied again
                // before the RECHARGE state is set.
                if (animator.GetFloat("RechargeSpeed") == 0)
                {
                    ResetAnimator();
                }
                animator.SetInteger("State", (int)AnimationStates.RECHARGE);
            }
            // The duration goes through the RechargeTimeMultiplier getter, so super recharge mode
            // applies here. The progress value p drives the bar, and completion calls
            // GenerateObject.
            rechargeAction = TimeManager.PutTimeActionAlterable(rechargeTime * RechargeTimeMultiplier, (p) => { progressBar?.ShowProgressBar(p); }, GenerateObject);
            isProcessGenerate = true;
        }

        /// <summary>
        /// Ends the current recharge at once. This requires that a timer has already been created
        /// by StartProcessing or one of the long-processing methods.
        /// </summary>
        public void ForceComplete()
        {
            rechargeAction.Cancel();
            GenerateObject();
        }

        private void GenerateObject()
        {
            GetComponentInChildren<Animator>()?.SetInteger("State", (int)AnimationStates.IDLE);
            EM.Trigger(EventTypes.GenerateObjectDone, objectControl.ObjectId);
            progressBar?.HideProgressBar();
            onGenerateDone?.Invoke();
            var constructorResources = GetComponentInParent<ConstructionResources>();
            if (constructorResources != null)
            {
                // Recording the product lets the next Generate enabled under the same construction
                // adopt it through CheckResourceForConstruction.
                constructorResources.lastChildObject = generateObject;
            }
            wasGenerated = true;
            generateObject.gameObject.SetActive(true);
            generateObject.gameObject.GetComponentInChildren<Collect>()?.ShowEnableEffect();
            generateObject.gameObject.GetComponentInChildren<Exchange>()?.ShowEnableEffect();
            // This requires the product to contain an InteractableMechanic, because the result is
            // used without a null check.
            generateObject.gameObject.GetComponentInChildren<InteractableMechanic>().OnUpdateSelection();
            isProcessGenerate = false;
        }

        public void Clear()
        {
        }

        /// <summary>
        /// What happens to the product depends on its Collect state. Normal hides it, WaitingQueue
        /// first cancels the queued activation and then hides it, and Use or WaitingUse let it
        /// finish and deactivate afterwards. Any running timer is then replaced.
        /// </summary>
        public void StartLongProcessing()
        {
            var collect = generateObject.GetComponent<Collect>();
            if (collect.State == InteractableMechanic.States.Normal)
            {
                generateObject.gameObject.SetActive(false);
            }
            else if (collect.State == InteractableMechanic.States.WaitingQueue)
            {
                collect.CancelActionActivate();
                generateObject.gameObject.SetActive(false);
            }
            else if (collect.State == InteractableMechanic.States.Use || collect.State == InteractableMechanic.States.WaitingUse)
            {
                collect.deactivateAfterUse = true;
            }
            
            isBadHarvest = true;
            rechargeAction?.Cancel();
            // Replaces any running timer with a fixed base duration of 10000, scaled by the
            // multiplier, which ends in GenerateObject as usual.
            rechargeAction = TimeManager.PutTimeActionAlterable(10000 * RechargeTimeMultiplier, (p) => { progressBar?.ShowProgressBar(p); },GenerateObject);
        }

        /// <summary>
        /// Restarts the normal recharge from zero, replacing the long timer. The product and the
        /// animation are left unchanged.
        /// </summary>
        public void UndoLongProcessing()
        {
            isBadHarvest = false;
            rechargeAction?.Cancel();
            rechargeAction = TimeManager.PutTimeActionAlterable(rechargeTime * RechargeTimeMultiplier, (p) => { progressBar?.ShowProgressBar(p); },GenerateObject);
        }
    }
}
