/*
 * Runs a trade object that offers several exchanges in a radial menu. OnAwake builds each exchange
 * from the object settings of one id in a special list. Picking an affordable item approves
 * activation, pays that option's cost, stores it as currentOption and counts the pick, hiding the
 * item once its limit is reached. OnStartUsing and OnEndUsing then run a using timer of the
 * option's length, give its reward and start a recharge guarded by isCooldown; cancelling refunds
 * the cost. A resource-update listener keeps the menu and selection in step with the player's
 * resources until OnDestroy removes it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Times;
using UnityEngine.Events;
using ElveTro.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.Indicators;
using ElveTro.Animation;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{

    /// <summary>
    /// Класс в котором храняться данные для отдельных опций обмена.
    /// </summary>
    [Serializable]
    public class ExchangeOption
    {
        /// <summary>
        /// Object settings id of the option. It is also the localization key for the option's
        /// tooltip name.
        /// </summary>
        public string id = null;

        /// <summary>
        /// Seconds from the start of use until the reward, scaled by UsingTimeMultiplier.
        /// </summary>
        public float usingTime = 0;

        public ObjectResources takeResources;

        public ObjectResources giveResources;

        /// <summary>
        /// Menu item built in OnAwake. Its checkInteractable decides both menu availability and
        /// CanUse.
        /// </summary>
        public RadialMenuItemData itemData = null;
    }

    /// <summary>
    /// Pick count for one option id. OnAwake fills the list in option order, so a UsedData index
    /// equals the menu item index.
    /// </summary>
    [Serializable]
    public class UsedData
    {
        public string id;
        public int usedCount;
    }

    /// <summary>
    /// Maximum picks for one id. Ids without an entry have no limit.
    /// </summary>
    [Serializable]
    public class LimitUsingData
    {
        public string id;
        public int maxNumber;
    }

    public class ExchangeWithChoice : InteractableMechanic, IUsingTimeMultiplier, IRechargeTimeMultiplier
    {
        [SerializeField]
        private bool stretchRechargeAnimation = false;

        [SerializeField]
        private bool useCustomSettings = false;

        /// <summary>
        /// Comma-separated ids used instead of the "Special List" param when useCustomSettings is
        /// true.
        /// </summary>
        [SerializeField]
        private string specialList = null;

        [SerializeField]
        private bool playEndActionSound = false;

        /// <summary>
        /// When true, the end of a recharge raises no ExchangeWithChoiceRechargeDone event.
        /// </summary>
        [SerializeField]
        private bool disableProccesingDoneSound = false;

        [ReadOnlyInInspector]
        [SerializeField]
        private float rechargeTimeMultiplier = 1f;

        [ReadOnlyInInspector]
        [SerializeField]
        private float usingTimeMultiplier = 1f;

        private List<UsedData> usedDatas = new List<UsedData>();
        public List<LimitUsingData> limits = new List<LimitUsingData>();

        [HideInInspector]
        public ExchangeOption[] exchangeOptions = null;

        /// <summary>
        /// The option from the last menu pick. OnStartUsing, OnEndUsing, OnActionCanceled and the
        /// UsingTimeMultiplier setter all read it.
        /// </summary>
        private ExchangeOption currentOption = null;

        private RadialMenuControl radialMenu = null;

        // время перезарядки
        private float rechargeTime;
        // действие таймера перезарядки
        private TimeActionAlterable rechargeAction;

        // действие таймера использования
        private TimeActionAlterable usingAction;
        // ссылка на индикатор прогресса времени перезарядки
        private ProgressBarIndicator progressBar;
        // ссылка на эффект ожидания использования
        private PlayUsingEffect usingEffect;
        
        // флаг обработки
        private bool isCooldown;

        /// <summary>
        /// Kept so OnDestroy can unsubscribe the same delegate.
        /// </summary>
        private UnityAction<object> onResourcesUpdate;

#region РЕАЛИЗАЦИЯ ИНТЕРФЕЙСОВ
        public string SpecialList => specialList;

        public bool UseCustomSettings => useCustomSettings;

        public float RechargeTimeMultiplier
        {
            get
            {
                // Zero in super-recharge mode, so recharges started afterwards end at once.
                return rechargeTimeMultiplier * (DebugHelperConsts.IsSuperRechargeMode ? 0 : 1);
            }
            set
            {
                rechargeTimeMultiplier = value;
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
                if (usingAction != null)
                {
                    // A running using timer is rescaled using the current option's time.
                    usingAction.SetTime(currentOption.usingTime * UsingTimeMultiplier);
                }
            }
        }

        /// <summary>
        /// Not selectable while the menu is open.
        /// </summary>
        public override bool CanSelect => !radialMenu.IsEnabled;

        public override bool CanUse
        {
            get
            {
                if(!isCooldown)
                {
                    // True only when no recharge is running and at least one option is affordable.
                    // With no options it is false.
                    foreach(var op in exchangeOptions)
                    {
                        if(op.itemData.checkInteractable())
                        {
                            return true;
                        }
                    }
                }
                
                return false;
            }
        }
#endregion

        protected override void OnAwake()
        {   
            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            radialMenu = GetComponentInChildren<RadialMenuControl>(true);
            // Closing the menu clears this object's tooltip.
            radialMenu.onClosed += () => { TooltipInfo.Deactivate(gameObject); };
            // Any resource change refreshes menu item availability and the selection.
            EM.StartListening(ResourceEventTypes.Update, onResourcesUpdate = (data) => { radialMenu?.UpdateData(); OnUpdateSelection(); });

            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            // узнаем что у нас за список специальных объектов на выбор
            List<string> specialIds = new List<string>();
            if(!useCustomSettings)
            {
                specialIds = objectControl.Params["Special List"] as List<string>;
            }
            else
            {
                // Split on commas only, so spaces stay part of the ids.
                specialIds = specialList.Split(',').ToList();
            }
            foreach (var id in specialIds)
            {
                // Pick counters start at 0 in list order.
                usedDatas.Add(new UsedData { id = id, usedCount = 0 });
            }

            var settings = SGContainer.Get<ObjectSettings>();

            // собираем данные об опциях для создания UI
            exchangeOptions = new ExchangeOption[specialIds.Count];
            for(int i=0; i < specialIds.Count; i++)
            {
                ObjectData data = settings.Get(specialIds[i]);
                if (data == null)
                {
                    // Missing settings for any id end OnAwake with an exception.
                    throw new ApplicationException("Данные для объекта с id:" + specialIds[i] + " не найдены, объект "+name+" будет отключен!");
                }

                exchangeOptions[i] = new ExchangeOption { id = specialIds[i] };

                exchangeOptions[i].giveResources = data["Give Resources"] as ObjectResources;
                exchangeOptions[i].takeResources = data["Take Resources"] as ObjectResources;
                exchangeOptions[i].usingTime = (float)data["Using Time"];

                // A copy of i for each pass. The lambdas below capture index, whereas a captured i
                // would read specialIds.Count by the time they run.
                int index = i;
                exchangeOptions[i].itemData = new RadialMenuItemData
                {
                    iconName = data["Special Id"] as string,
                    checkInteractable = () => 
                    { 
                        return ResourceSystem.ResourceSystem.CheckResources(exchangeOptions[index].takeResources); 
                    },
                    onEnter = (interactable) => 
                    { 
                        tooltipIndicator?.Show(Localization.Get(exchangeOptions[index].id), gameObject, exchangeOptions[index].takeResources);
                    },
                    onDown = (interactable) =>
                    {
                        if(interactable)
                        {
                            // Activation goes ahead only when pre-processing agrees. The object
                            // then waits in the queue with the chosen option set and its cost
                            // already taken.
                            if(activateProcessor.PreProcessActivation(this))
                            {
                                activateProcessor.ProcessActivation(this);
                                tooltipIndicator?.Hide();

                                EM.Trigger(EventTypes.ExchangeWithChoiceConfirm);
                                HideSelection();
                                State = States.WaitingQueue;
                                currentOption = exchangeOptions[index];
                                ResourceSystem.ResourceSystem.GetResources(exchangeOptions[index].takeResources);
                                

                                // узнаем сколько раз пользователь выбрал данный выбор [index]
                                var ud = usedDatas.Find(x => x.id == exchangeOptions[index].id);
                                if(ud != null)
                                {
                                    ud.usedCount = ud.usedCount + 1;
                                    // нужно проверить, можно ли данный выбор затирать в меню
                                    var limit = limits.Find(x => x.id == ud.id);
                                    if(limit != null)
                                    {
                                        // Once the limit is reached, the menu item at the same
                                        // index is hidden. For example, with maxNumber 2 the
                                        // second pick makes usedCount 2 and hides it.
                                        if(ud.usedCount >= limit.maxNumber)
                                        {
                                            // убираем из меню выбор
                                            var index2 = usedDatas.FindIndex(x => x == ud);
                                            radialMenu.HideItemByIndex(index2);
                                        }
                                    }  
                                }
                            }
                            
                        }
                        else
                        {
                            // An unaffordable pick shows the cost tooltip with its last flag set
                            // and raises ErrorClick.
                            tooltipIndicator?.Show(Localization.Get(exchangeOptions[index].id), gameObject, exchangeOptions[index].takeResources, null, true);
                            EM.Trigger(EventTypes.ErrorClick);
                        }
                        
                    },
                    onExit = () => { TooltipInfo.Deactivate(gameObject); }
                };   
            }
            // Menu items keep option order, which the index-based hiding above relies on.
            radialMenu.Init(exchangeOptions.Select(x => x.itemData).ToArray());

            //загоняем время перезарядки
            rechargeTime = (float)objectControl.Params["Recharge Time"];
            if(stretchRechargeAnimation)
            {
                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        // Set once here: clip length over recharge time, so a 2-second clip with a
                        // 10-second recharge plays at 0.2.
                        float rechargeSpeed = a.GetAnimationLength(this.objectControl.ObjectId + "_recharge")/this.rechargeTime;
                        a.SetFloat("RechargeSpeed", rechargeSpeed);
                    }
                }
            }
        }

        private new void OnDisable()
        {
            // Hides the base OnDisable with new but still calls it. The recharge is cancelled only
            // in play mode, and isCooldown stays true so OnAfterEnable restarts it.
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

        private void OnDestroy()
        {
            EM.StopListening(ResourceEventTypes.Update, onResourcesUpdate);
        }

        private void StartProcessing()
        {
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
            else
            {
                // With zero recharge time processing ends at once, so the object is usable right
                // away.
                OnProcessingDone();
            }
        }

        private void OnProcessingDone()
        {
            // Raised unless disableProccesingDoneSound is set.
            if(!disableProccesingDoneSound)
                EM.Trigger(EventTypes.ExchangeWithChoiceRechargeDone);

            isCooldown = false;
            // Animation, progress bar and selection are reset only when there was a recharge.
            if(rechargeTime != 0)
            {
                Animator[] animators = GetComponentsInChildren<Animator>();
                if(animators != null)
                {
                    foreach(var a in animators)
                    {
                        a.SetInteger("State", (int)AnimationStates.IDLE);
                    }
                }
                progressBar?.HideProgressBar();
                OnUpdateSelection();
            }
        }

        /// <summary>
        /// Переопределяем нажатие на клик, когда он активирован
        /// </summary>
        protected override void OnMouseDown()
        {
            // Clicks are ignored during a recharge. While queued and cancellable, a click cancels.
            // A busy object ignores clicks, and otherwise the menu opens.
            if(isCooldown)
                return;

            if(State == States.WaitingQueue && CanCancel)
            {
                CancelActionActivate();
                return;
            }
            if(objectControl.IsBusy) return;

            tooltipIndicator?.Hide();
            radialMenu.Show();
            HideSelection();
        }

        public override void OnStartUsing()
        {
            base.OnStartUsing();

            // The effect and the timer both last currentOption.usingTime times the multiplier.
            usingEffect?.Play(currentOption.usingTime * UsingTimeMultiplier);

            usingAction = TimeManager.PutTimeActionAlterable(currentOption.usingTime * UsingTimeMultiplier,
                (p) => { progressBar?.ShowProgressBar(p); }, 
                OnEndUsing);
        }

        protected override void OnEndUsing()
        {
            base.OnEndUsing();

            if(playEndActionSound)
                EM.Trigger(EventTypes.ExchangeWithChoiceUpgrade);

            OnUpdateSelection();

            // The recharge starts (or completes at once when it is 0), then the chosen option's
            // reward goes to the player.
            StartProcessing();
            progressBar?.HideProgressBar();
            
            ResourceSystem.ResourceSystem.PutResources(currentOption.giveResources);
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            // Refunds the chosen option's cost, taken when its menu item was picked.
            ResourceSystem.ResourceSystem.PutResources(currentOption.takeResources);
        }

        protected override void OnSelectionApproved()
        {
            if(!radialMenu.IsEnabled)
            {
                // The name tooltip is shown unless the current text is the localized NO_PATH
                // message and a tooltip is active, so an active no-path message is not replaced.
                if(TooltipText.GetTooltipText() != Localization.Get("NO_PATH"))
                {
                    tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
                }
                else
                {
                    if (!TooltipText.IsTooltipActive())
                    {
                        tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
                    }
                }
            }
        }

      
    }
}
