/*
 * Runs a trade object that takes a set of resources from the player and later gives another set
 * back, with an optional recharge afterwards. Approval pays takeResources. OnStartUsing starts a
 * using timer. OnEndUsing either starts the recharge or applies the after-activation action.
 * OnUsingProcessDone puts the copy held in _toSend to the player, and cancelling refunds the cost.
 * isCooldown is set by StartProcessing and cleared by OnProcessingDone, and blocks use in between.
 * With a HoverActivationProcessor attached, the object instead flies to its resource counter on
 * screen, with a one-second using time and no progress bar.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using ElveTro.Common.Times;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem.UI;
using ElveTro.Animation;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.Effects;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Механика специальных объектов. Выполняет активацию с использованием 
    /// поглощения ресурсов игрока.
    /// </summary>
    [ExecuteInEditMode]
    public class Exchange : InteractableMechanic, IUsingTimeMultiplier, IRechargeTimeMultiplier
    {
        /// <summary>
        /// When true, animator speed is scaled so the object's recharge clip lasts as long as the
        /// recharge time (see ResetAnimator).
        /// </summary>
        [SerializeField]
        private bool stretchRechargeAnimation = true;

        /// <summary>
        /// Read only when there is no recharge: after use the animators go idle and a
        /// ChangeAnimationStateByInterval child, if any, is enabled.
        /// </summary>
        [SerializeField]
        private bool hasAnimationStateInterval;

        /// <summary>
        /// What happens after a use when there is no recharge: removal or deactivation of the
        /// object or its parent. On the hover path, Remove and RemoveParent also stop the object
        /// from snapping back after its flight.
        /// </summary>
        [SerializeField]
        private ActionType afterActivationAction;

        /// <summary>
        /// When true and no hover processor is present, each given resource is shown as a floating
        /// "+amount" tooltip above the object after use.
        /// </summary>
        [SerializeField]
        private bool showSpecialTooltip;

        /// <summary>
        /// Stored multipliers. The public properties return zero instead while the matching debug
        /// mode is on, so newly started timers finish at once.
        /// </summary>
        [ReadOnlyInInspector]
        [SerializeField]
        private float rechargeTimeMultiplier = 1f;

        [ReadOnlyInInspector]
        [SerializeField]
        private float usingTimeMultiplier = 1f;

        // получаемые ресурсы
        private ObjectResources takeResources;
        // теряемые ресурсы
        private ObjectResources giveResources;

        /// <summary>
        /// If present after OnAwake, this switches the object to the hover path: a one-second using
        /// time and a flight to the UI counter instead of a progress bar.
        /// </summary>
        HoverActivationProcessor hoverProcessor;

        // время перезарядки
        private float rechargeTime;
        // действие таймера перезарядки
        private TimeActionAlterable rechargeAction;
        // был ли плохой урожай
        private bool isBadHarvest;

        // время использования
        private float usingTime;
        // действие таймера использования
        private TimeActionAlterable usingAction;
        // ссылка на индикатор прогресса времени перезарядки
        private ProgressBarIndicator progressBar;
        // ссылка на эффект ожидания использования
        private PlayUsingEffect usingEffect;

        // флаг обработки
        private bool isCooldown;

        /// <summary>
        /// Raised at the end of every recharge, normal or long, before isCooldown is cleared.
        /// ExchangeProcessingDoneAction forwards it to a UnityEvent.
        /// </summary>
        public event Action onProcessingDone;

        public float RechargeTimeMultiplier
        {
            get
            {
                // Multiplying by 0 in super-recharge mode gives every recharge started afterwards
                // zero length.
                return rechargeTimeMultiplier * (DebugHelperConsts.IsSuperRechargeMode ? 0 : 1);
            }
            set
            {
                rechargeTimeMultiplier = value;
                // A running recharge is changed at once. For example, rechargeTime 20 and a new
                // multiplier of 0.5 set the running timer's time to 10 seconds.
                if (rechargeAction != null)
                {
                    rechargeAction.SetTime(rechargeTime * rechargeTimeMultiplier);
                }
            }
        }

        public float UsingTimeMultiplier
        {
            get
            {
                return usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1);
            }
            set
            {
                usingTimeMultiplier = value;
                // The same for the using timer, which OnEndUsing sets to null, so outside a use
                // only the stored value changes.
                if (usingAction != null)
                {
                    usingAction.SetTime(usingTime * UsingTimeMultiplier);
                }
            }
        }

        public override bool CanUse
        {
            get
            {
                // Usable only when the player can pay takeResources and no recharge is running.
                return ResourceSystem.ResourceSystem.CheckResources(takeResources) && !isCooldown;
            }
        }

        /// <summary>
        /// Selection is re-evaluated against the player's resources only when the object has a cost
        /// at all.
        /// </summary>
        protected override bool UpdateSelectionByResources => takeResources != null;

        protected override void OnAwake()
        {   
            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            // Both resource sets come from the object's params. The as cast leaves either null if
            // its param is missing or of another type.
            takeResources = objectControl.Params["Take Resources"] as ObjectResources;
            giveResources = objectControl.Params["Give Resources"] as ObjectResources;

            rechargeTime = 0;
            // A missing Recharge Time leaves 0, meaning no recharge: StartProcessing then does
            // nothing, and OnEndUsing goes straight to the after-activation action.
            if(objectControl.Params["Recharge Time"] != null)
                rechargeTime = (float)objectControl.Params["Recharge Time"];

            hoverProcessor = GetComponent<HoverActivationProcessor>();
            if(hoverProcessor != null)
            {
                // Hover objects always use one second, the length of the flight in OnStartUsing,
                // whatever the Using Time param says.
                usingTime = 1;

                // Puts an amount of zero of the first resource type listed in giveResources into
                // the resource system.
                var firstPair = giveResources.Copy().FirstOrDefault();
                var otherResource = new ObjectResources();
                otherResource.Add(firstPair.Key, 0);
                ResourceSystem.ResourceSystem.PutResources(otherResource);
            }
            else if(objectControl.Params["Using Time"] != null)
            {
                usingTime = (float)objectControl.Params["Using Time"];
            }
            else
            {
                // Without Using Time a non-hover object finishes its use with zero duration, and
                // the error is logged with the object as context.
                usingTime = 0;
                Debug.LogError("Отсутствует параметр UsingTime у механики Exchange объекта "+objectControl.ObjectId+"!", objectControl);
            }
        }

        public void ShowEnableEffect()
        {
            // Only hover objects play this drop-in animation.
            if(hoverProcessor != null)
            {
                Collider2D coll2D = gameObject.GetComponentInChildren<Collider2D>();
                Collider coll = gameObject.GetComponentInChildren<Collider>();
                
                // Colliders stay off for the whole animation so the object cannot be clicked
                // mid-bounce. They are switched back on in the last callback.
                if(coll2D != null)
                {
                    coll2D.enabled = false;
                }
                if(coll != null)
                {
                    coll.enabled = false;
                }

                var endPosition = transform.position;
                // The object drops from 0.3 above its rest point to 0.15, bounces up to 0.2, falls
                // back to 0.15 and settles at rest. That is four 0.25-second steps, one second in
                // total. The intermediate points have z 0, while the end point keeps the object's
                // z.
                var startPosition = new Vector3(endPosition.x, endPosition.y + 0.3f);
                var targetPosition = new Vector3(endPosition.x, endPosition.y + 0.15f);
                var bouncePosition = new Vector3(endPosition.x, endPosition.y + 0.2f);

                // Each step starts the next from its completion callback, so the steps run
                // strictly one after another.
                TimeManager.PutTimeAction(0.25f, 
                    (p) => { transform.position = Vector3.Lerp(startPosition, targetPosition, p); },
                    () => {
                        TimeManager.PutTimeAction(0.25f, 
                            (p) => { transform.position = Vector3.Lerp(targetPosition, bouncePosition, p); },
                            () => {
                                TimeManager.PutTimeAction(0.25f, 
                                    (p) => { transform.position = Vector3.Lerp(bouncePosition, targetPosition, p); },
                                    () => {
                                        TimeManager.PutTimeAction(0.25f, 
                                            (p) => { transform.position = Vector3.Lerp(targetPosition, endPosition, p); },
                                            () => {
                                                if(coll2D != null)
                                                {
                                                    coll2D.enabled = true;
                                                }
                                                if(coll != null)
                                                {
                                                    coll.enabled = true;
                                                }
                                            });
                                    });
                            });
                    });               
            }
        }

        protected override void OnStart()
        {       
            ResetAnimator();   
        }

        private void ResetAnimator()
        {
            if(stretchRechargeAnimation)
            {
                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        // Speed is clip length over recharge time. A 2-second
                        // "<ObjectId>_recharge" clip with an 8-second recharge gives 0.25, so the
                        // clip ends when the recharge does.
                        float rechargeSpeed = a.GetAnimationLength(this.objectControl.ObjectId + "_recharge")/this.rechargeTime;
                        // Switching the animator's object off and on restarts its state machine
                        // before the new speed is set.
                        a.gameObject.SetActive(false);
                        a.gameObject.SetActive(true);
                        a.SetFloat("RechargeSpeed", rechargeSpeed);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base OnDisable with new but still calls it. The recharge is cancelled only in
        /// play mode, because the component also runs in the editor, and isCooldown stays true.
        /// </summary>
        private new void OnDisable()
        {
            base.OnDisable();
            if(Application.isPlaying)
                rechargeAction?.Cancel();
        }

        protected override void OnAfterEnable()
        {
            // A recharge cancelled on disable starts again.
            if(isCooldown)
                StartProcessing();
        }

        public void StartProcessing()
        {
            // While a bad harvest is active, every recharge request becomes the long one.
            if(isBadHarvest)
            {
                StartLongProcessing();
                return;
            }
            // With zero recharge time nothing happens here and isCooldown stays false.
            if(rechargeTime != 0)
            {
                isCooldown = true;

                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        // If this animator's RechargeSpeed is still 0, ResetAnimator sets the
                        // speeds of all animators again before the RECHARGE state is set.
                        if(a.GetFloat("RechargeSpeed") == 0)
                        {
                            ResetAnimator();
                        }
                        a.SetInteger("State", (int)AnimationStates.RECHARGE);
                    }
                }
                // The timer lasts rechargeTime times the multiplier. Its progress drives the bar,
                // and its end calls OnProcessingDone.
                rechargeAction = TimeManager.PutTimeActionAlterable(rechargeTime * RechargeTimeMultiplier,
                    (p) => { progressBar?.ShowProgressBar(p); }, 
                    OnProcessingDone);
            }
        }

        public void EnableIndicator()
        {
            // Looked up on every call. Does nothing when there is no ExchangeIndicatorControl
            // child.
            var indicator = GetComponentInChildren<ExchangeIndicatorControl>();
            if(indicator != null)
            {
                indicator.Enable();
            }
        }

        public void DisableIndicator()
        {
            var indicator = GetComponentInChildren<ExchangeIndicatorControl>();
            if(indicator != null)
            {
                indicator.Disable();
            }
        }

        private void OnProcessingDone()
        {
            // Listeners run before isCooldown is cleared, so CanUse still returns false while they
            // run.
            onProcessingDone?.Invoke();

            isCooldown = false;
            Animator[] animators = GetComponentsInChildren<Animator>();
            if(animators != null)
            {
                foreach(var a in animators)
                {
                    a.SetInteger("State", (int)AnimationStates.IDLE);
                }
            }
            progressBar?.HideProgressBar();
            // Selection is refreshed 0.05 seconds later rather than at once.
            TimeManager.PutTimeAction(0.05f, () => OnUpdateSelection());

            // Also broadcast globally with the object id.
            EM.Trigger(EventTypes.ExchangeProcessingDone, objectControl.ObjectId);
        }

        protected override void OnSelectionApproved()
        {
            // The hover tooltip shows the object's name with both cost and reward.
            tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources, giveResources);
        }

        protected override void OnActionApproved()
        {
            // No cost is taken while a recharge is running.
            if(isCooldown)
                return;

            ResourceSystem.ResourceSystem.GetResources(takeResources);
        }
        
        protected override void OnActionUnapproved()
        {
            // Outside a recharge the tooltip shows only the cost. During a recharge nothing is
            // shown.
            if(!isCooldown)
            {
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources, null, true);
            }
        }

        /// <summary>
        /// Resources that OnUsingProcessDone puts to the player. Replaced only when giveResources
        /// is not null.
        /// </summary>
        ObjectResources _toSend;
        public override void OnStartUsing()
        {
            base.OnStartUsing();

            if(giveResources != null)
                _toSend = giveResources.Copy();

            if(hoverProcessor != null)
            {
                if(_toSend != null)
                {
                    // Only the first given resource decides where the object flies.
                    var pair = _toSend.FirstOrDefault();
                    Vector3 startPosition = this.transform.position;
                    bool isSpecial;
                    var pos = UIResourcesManager.GetResourcePosition(pair.Key, out isSpecial);
                    // pos is null when the UI has no position for that resource. The object then
                    // does not fly, and the using timer gets zero length.
                    if(pos != null)
                    {
                        usingTime = 1;
                        // Screen point is turned into a world point with the main camera. Ordinary
                        // counters get a small offset down and to the left, special ones one unit
                        // to the right, both at z -10.
                        Vector3 endPosition = Camera.main.ScreenToWorldPoint((Vector3)pos);
                        if(!isSpecial)
                        {
                            endPosition = new Vector3(endPosition.x - 0.2f, endPosition.y - 0.5f, -10);
                        }
                        else
                        {
                            endPosition = new Vector3(endPosition.x + 1, endPosition.y, -10);
                        }
                        // The object is moved to z -10 before the flight starts, so the flight
                        // starts from that depth.
                        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -10);
                        // A one-second flight that matches usingTime 1. Its completion callback
                        // does nothing.
                        TimeManager.PutTimeAction(1, 
                            (p) => 
                            { 
                                this.transform.position = Vector3.Lerp(startPosition, endPosition, p); 
                            },
                            () => {
                                
                            });

                        // Unless the object is going to be removed, it jumps back to its start
                        // point 1.1 seconds later, just after the flight ends.
                        if(afterActivationAction != ActionType.Remove && afterActivationAction != ActionType.RemoveParent)
                        {
                            TimeManager.PutTimeAction(1.1f, 
                                    (p) => 
                                    { 
                                        
                                    },
                                    () => {
                                        this.transform.position = startPosition;
                                    });
                        }
                    }
                    else
                    {
                        usingTime = 0;
                    }
                
                }

                // The hover using timer shows no progress. Its length is usingTime times the
                // multiplier, so 0 when no counter position was found.
                usingAction = TimeManager.PutTimeActionAlterable(usingTime * UsingTimeMultiplier,
                    (p) => { }, 
                    OnEndUsing);
            }
            else
            {
                // The effect lasts as long as the using timer below.
                usingEffect?.Play(usingTime * UsingTimeMultiplier);

                usingAction = TimeManager.PutTimeActionAlterable(usingTime * UsingTimeMultiplier,
                    (p) => { progressBar?.ShowProgressBar(p); }, 
                    OnEndUsing);
            }
        }

        protected override void OnEndUsing()
        {
            // Cleared first so a later UsingTimeMultiplier change no longer touches the finished
            // timer.
            usingAction = null;

            base.OnEndUsing();
            progressBar?.HideProgressBar();

            // With a recharge the object stays and recharges. The after-activation action runs
            // only for objects without one.
            if(rechargeTime != 0)
            {
                StartProcessing();
            }
            else
            {
                // Both branches set IDLE; this one also enables the interval-based animation
                // switcher if the child exists.
                if(hasAnimationStateInterval)
                {
                    Animator[] animators = GetComponentsInChildren<Animator>();
                    if(animators != null)
                    {
                        foreach(var a in animators)
                        {
                            a.SetInteger("State", (int)AnimationStates.IDLE);
                        }
                    }
                    GetComponentInChildren<ChangeAnimationStateByInterval>()?.Enable();
                }
                else
                {
                    Animator[] animators = GetComponentsInChildren<Animator>();
                    if(animators != null)
                    {
                        foreach(var a in animators)
                        {
                            a.SetInteger("State", (int)AnimationStates.IDLE);
                        }
                    }
                }

                switch(afterActivationAction)
                {
                    // Unity's Destroy takes effect at the end of the frame, so the effect call
                    // after it still runs. The effect is placed at template.Position, not the
                    // transform.
                    case ActionType.Remove:
                        Destroy(gameObject);
                        EffectLauncher.ShowDisappearEffect(template.Position);
                        break;
                    case ActionType.Inactivate:
                        gameObject.SetActive(false);
                        break;
                    case ActionType.RemoveParent:
                        // Falls back to the object itself when it has no parent.
                        var parent = transform.parent;
                        if(parent != null)
                        {
                            Destroy(parent.gameObject);
                        }
                        else
                            Destroy(gameObject);
                        EffectLauncher.ShowDisappearEffect(template.Position);
                        break;
                    case ActionType.InactivateParent:
                        var parent2 = transform.parent;
                        if(parent2 != null)
                        {
                            parent2.gameObject.SetActive(false);
                        }
                        else
                            gameObject.SetActive(false);
                        break;
                }
            }
            // Selection is refreshed 0.05 seconds later, as in OnProcessingDone.
            TimeManager.PutTimeAction(0.05f, () => OnUpdateSelection());

            // Non-hover only. Tooltips stack upward in 0.5 steps: the first resource at y+0.5, the
            // second at y+1.0, the third at y+1.5.
            if(showSpecialTooltip && hoverProcessor == null)
            {
                if(_toSend != null)
                {
                    int count = 0;
                    foreach(var p in _toSend)
                    {
                        if(count > 0)
                        {
                            float offset = count * 0.5f;
                            Vector3 pos2 = new Vector3(transform.position.x, transform.position.y + 0.5f + offset, transform.position.z);
                            ObjectTooltipManager.ShowTooltip(p.Key, "+" + p.Value, pos2);
                        }
                        else
                        {
                            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
                            ObjectTooltipManager.ShowTooltip(p.Key, "+"+p.Value, pos);
                        }
                        count++;
                    }
                }
            }
        }

        public override void OnUsingProcessDone()
        {
            // Puts to the player the resources copied into _toSend in OnStartUsing.
            ResourceSystem.ResourceSystem.PutResources(_toSend);
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            // Cancelling refunds the cost taken in OnActionApproved.
            ResourceSystem.ResourceSystem.PutResources(takeResources);
        }

        public void StartLongProcessing()
        {
            var comp = GetComponentInChildren<BadHarvestSkinControl>();
            if(comp != null)
            {
                comp.ActivateDebuff();
            }

            // The flag makes later StartProcessing calls come back here. Any running recharge is
            // cancelled so its end does not fire.
            isBadHarvest = true;
            rechargeAction?.Cancel();
            DisableIndicator();
            if(rechargeTime != 0)
            {
                isCooldown = true;

                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        // Animators jump to the start of the "Recharge" state and are set to IDLE.
                        a.PlayInFixedTime("Recharge", 0, 0);
                        a.SetInteger("State", (int)AnimationStates.IDLE);
                    }
                }
                // 10000 seconds times the multiplier. The bar crawls until UndoLongProcessing
                // replaces this timer or the time runs out, and then OnProcessingDone runs as
                // usual.
                rechargeAction = TimeManager.PutTimeActionAlterable(10000f * RechargeTimeMultiplier,
                    (p) => { progressBar?.ShowProgressBar(p); }, 
                    OnProcessingDone);
            }
        }

        public void RemoveObjectImmediately()
        {
            // Removes the object at once, skipping any running timers, and shows the disappear
            // effect.
            Destroy(gameObject);
            EffectLauncher.ShowDisappearEffect(template.Position);
        }

        public void UndoLongProcessing()
        {
            var comp = GetComponentInChildren<BadHarvestSkinControl>();
            if(comp != null)
            {
                comp.DisableDebuff();
            }
            // After the flag is cleared, the long timer is cancelled and a normal full-length
            // recharge starts in the RECHARGE animation state.
            isBadHarvest = false;
            EnableIndicator();
            rechargeAction?.Cancel();
            if(rechargeTime != 0)
            {
                isCooldown = true;

                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        a.SetInteger("State", (int)AnimationStates.RECHARGE);
                    }
                }
                rechargeAction = TimeManager.PutTimeActionAlterable(rechargeTime * RechargeTimeMultiplier,
                    (p) => { progressBar?.ShowProgressBar(p); }, 
                    OnProcessingDone);
            }
        }
    }
}
