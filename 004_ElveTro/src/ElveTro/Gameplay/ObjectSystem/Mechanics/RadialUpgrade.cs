/*
 * An upgrade mechanic driven by a radial menu. Awake decides whether the object is the last state
 * in its ChainControl; if it is, or if there is no ChainControl, only the upgrade indicator is
 * hidden. Otherwise Awake builds one menu item whose press pays takeResources and queues
 * activation. The using phase runs a timer scaled by UsingTimeMultiplier. Its end records the
 * spent cost and advances the chain, and completion pays out giveResources. Resource update events
 * keep the menu and the indicator in step with what the player can afford.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class RadialUpgrade : InteractableMechanic, IUsingTimeMultiplier
    {
        ObjectResources spentResources;
        ObjectResources takeResources;
        ObjectResources giveResources;
        float usingTime;
        [Common.Attributes.ReadOnlyInInspector]
        [SerializeField]
        float usingTimeMultiplier = 1;

        public float UsingTimeMultiplier
        {
            get
            {
                // In super-speed mode the multiplier reads as 0, so the using timer gets zero
                // length.
                return usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1);
            }
            set
            {
                usingTimeMultiplier = value;
                if (usingAction != null)
                {
                    // Rescales a running use. For example, usingTime 10 with a new multiplier of
                    // 0.5 resets the time to 5 s.
                    usingAction.SetTime(usingTime * UsingTimeMultiplier);
                }
            }
        }

        TimeActionAlterable usingAction;

        bool isLastState;

        ElveTro.Common.UI.Controls.RadialMenuControl radialMenu;
        ElveTro.Gameplay.Indicators.ProgressBarIndicator progressBar;
        PlayUsingEffect usingEffect;
        ChainControl chainControl;
        ElveTro.Gameplay.Indicators.UpgradeIndicator upgradeIndicator;
        /// <summary>
        /// Kept so that OnDestroy can unsubscribe the very delegate that was registered.
        /// </summary>
        UnityAction<object> updateRadialMenu;

        /// <summary>
        /// True whenever the menu is absent, which is the case for last-state objects, since Awake
        /// returns before it looks one up.
        /// </summary>
        public override bool CanSelect => radialMenu == null || !radialMenu.IsEnabled;

        public override bool CanUse =>
            ResourceSystem.ResourceSystem.CheckResources(takeResources);

        protected override bool UpdateSelectionByResources =>
            (takeResources != null);

        //Faza I - init
        protected override void OnAwake()
        {
            upgradeIndicator = GetComponentInChildren<ElveTro.Gameplay.Indicators.UpgradeIndicator>();

            chainControl = GetComponentInParent<ChainControl>();
            isLastState = chainControl != null && chainControl.IsLastObjectOnState(objectControl);

            // Returning here leaves radialMenu, progressBar and the resource sets null for the
            // final state or when no chain is present.
            if (chainControl == null || isLastState)
            {
                upgradeIndicator?.Hide();
                return;
            }

            upgradeIndicator?.Show(CanUse);

            if (chainControl == null || chainControl.IsLastObjectOnState(objectControl))
            {
                enabled = false;
                return;
            }

            progressBar = GetComponentInChildren<ElveTro.Gameplay.Indicators.ProgressBarIndicator>();

            radialMenu = GetComponentInChildren<ElveTro.Common.UI.Controls.RadialMenuControl>(true);
            radialMenu.onClosed += () => UI.TooltipInfo.Deactivate(gameObject);

            // This is one of two Update subscriptions; OnStart adds the second, and OnDestroy
            // removes both.
            EM.StartListening(ResourceSystem.ResourceEventTypes.Update, updateRadialMenu = data => radialMenu?.UpdateData());

            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            var construction = GetComponentInParent<ConstructionResources>();
            if (construction != null)
            {
                // Only objects under a ConstructionResources keep a spent total; others leave
                // spentResources null, which OnEndUsing skips.
                spentResources = construction.spentResources;
            }

            giveResources = (objectControl.Params["Give Resources"] as ObjectResources);
            takeResources = (objectControl.Params["Take Resources"] as ObjectResources);
            usingTime = (float)objectControl.Params["Using Time"];

            var nextObject = chainControl.GetNextState(objectControl);
            // The tooltip shows the state the upgrade leads to, falling back to this object's own
            // id when there is no next state.
            string tooltipId = objectControl.ObjectId;
            if (nextObject != null)
                tooltipId = nextObject.GetComponent<ObjectControl>().ObjectId;

            var item = new ElveTro.Common.UI.Controls.RadialMenuItemData
            {
                iconName = "upgrade",
                checkInteractable = () =>
                {
                    return ResourceSystem.ResourceSystem.CheckResources(takeResources);
                },
                onEnter = (interactable) =>
                {
                    tooltipIndicator?.Show(
                        Localization.Get(tooltipId),
                        gameObject,
                        takeResources,
                        giveResources);
                },
                onDown = (interactable) =>
                {
                    if (interactable)
                    {
                        // Activation goes ahead only if the processor pre-approves it. The item
                        // then hides the UI, enters WaitingQueue, takes the cost and clears any
                        // Generate component's output.
                        if (activateProcessor.PreProcessActivation(this))
                        {
                            EM.Trigger(EventTypes.UpgradeRadialClick);
                            activateProcessor.ProcessActivation(this);
                            tooltipIndicator?.Hide();
                            HideSelection();
                            State = States.WaitingQueue;
                            ResourceSystem.ResourceSystem.GetResources(takeResources);
                            Generate generate = GetComponent<Generate>();
                            if (generate != null)
                            {
                                generate.Clear();
                            }
                        }
                    }
                    else
                    {
                        // An item that isn't interactable shows the tooltip with the trailing flag
                        // set, as for an unapproved action, and raises ErrorClick.
                        tooltipIndicator?.Show(Localization.Get(tooltipId), gameObject, takeResources, giveResources, true);
                        EM.Trigger(EventTypes.ErrorClick);
                    }
                },
                onExit = () => UI.TooltipInfo.Deactivate(gameObject)
            };

            radialMenu.Init(item);
        }

        //Faza II - after init
        protected override void OnStart()
        {
            // Syncs the indicator once before the first resource update arrives.
            OnResourcesChanged(null);
            EM.StartListening(ResourceSystem.ResourceEventTypes.Update, OnResourcesChanged);
        }

        void OnDestroy()
        {
            if (updateRadialMenu != null)
                EM.StopListening(ResourceSystem.ResourceEventTypes.Update, updateRadialMenu);
            EM.StopListening(ResourceSystem.ResourceEventTypes.Update, OnResourcesChanged);
        }

        void OnResourcesChanged(object data)
        {
            // The indicator refreshes only while idle and not on the last state, so a queued or
            // running upgrade keeps its display.
            if (State==States.Normal && !isLastState)
            {
                UpdateUpgradeIndicator();
            }
        }

        public void UpdateUpgradeIndicator()
        {
            upgradeIndicator?.Show(CanUse);
        }

        //Управление логикой объекта
        protected override void OnMouseDown()
        {
            // A click on a queued upgrade cancels it instead of reopening the menu.
            if (State == States.WaitingQueue && CanCancel)
            {
                CancelActionActivate();
                return;
            }

            // Busy objects ignore clicks that would open the menu.
            if (objectControl.IsBusy)
            {
                return;
            }

            tooltipIndicator?.Hide();
            radialMenu?.Show();
            HideSelection();
        }

        public override void OnStartUsing()
        {
            base.OnStartUsing();
            usingEffect?.Play(usingTime * UsingTimeMultiplier);
            usingAction = TimeManager.PutTimeActionAlterable(usingTime* UsingTimeMultiplier, (p) => {
                progressBar?.ShowProgressBar(p);
            }, OnEndUsing);
        }

        protected override void OnEndUsing()
        {
            base.OnEndUsing();

            EM.Trigger(EventTypes.UpgradeOnEndUsingBuilding);
            progressBar?.HideProgressBar();
            if (spentResources != null)
            {
                // Adds this step's cost to the running construction total.
                spentResources = spentResources + takeResources;
            }
            // Looks the ChainControl up again here and moves the chain on to its next state.
            GetComponentInParent<ChainControl>().NextState();
        }

        protected override void OnSelectionApproved()
        {
            // The name tooltip shows either when the menu exists but is closed, or when there is
            // no menu at all.
            if (radialMenu != null && (radialMenu.IsEnabled == false))
            {
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
            } else
            {
                if (radialMenu == null)
                {
                    tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
                }
            }
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            ResourceSystem.ResourceSystem.PutResources(takeResources);
        }

        /// <summary>
        /// Pays out the reward once the using process is reported done; the cost was taken on the
        /// menu press.
        /// </summary>
        public override void OnUsingProcessDone()
        {
            ResourceSystem.ResourceSystem.PutResources(giveResources);
        }
    }
}
