/*
 * A click-to-upgrade mechanic for objects in a ChainControl. Awake finds whether the object is its
 * chain's last state, and only for non-final states loads the cost, the reward and the using time.
 * Approval takes takeResources; the using timer, scaled by UsingTimeMultiplier, then advances the
 * chain and can pop one "+N" tooltip per reward. Completion pays giveResources, and cancelling
 * refunds the cost. Resource update events refresh the upgrade indicator while the object is idle.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class Upgrade : InteractableMechanic, IUsingTimeMultiplier
    {
        ObjectResources takeResources;
        ObjectResources giveResources;
        bool isLastState;
        float usingTime;
        [Common.Attributes.ReadOnlyInInspector][SerializeField]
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
                if(usingAction != null)
                {
                    // Rescales a running use to the new multiplier.
                    usingAction.SetTime(usingTime * UsingTimeMultiplier);
                }
            }
        }
        

        TimeActionAlterable usingAction;
        [SerializeField]
        bool showSpecialTooltip;

        ElveTro.Gameplay.Indicators.UpgradeIndicator upgradeIndicator;
        ElveTro.Gameplay.Indicators.ProgressBarIndicator progressBar;
        PlayUsingEffect usingEffect;

        /// <summary>
        /// The final state can be neither used nor activated nor selected.
        /// </summary>
        public override bool CanUse => !isLastState && ResourceSystem.ResourceSystem.CheckResources(takeResources);
        public override bool CanActivation => !isLastState;
        public override bool CanSelect => !isLastState;
        protected override bool UpdateSelectionByResources =>
            (takeResources != null);

        ChainControl chainControl;

        protected override void OnAwake()
        {
            chainControl = GetComponentInParent<ChainControl>();
            upgradeIndicator = GetComponentInChildren<ElveTro.Gameplay.Indicators.UpgradeIndicator>();

            // Null here means there is no ChainControl. The error is logged and Awake stops,
            // leaving the indicators and resource sets null.
            bool? nullableResult = chainControl?.IsLastObjectOnState(objectControl);
            if(nullableResult != null)
            {
                isLastState = nullableResult.Value;
            } else
            {
                Debug.LogError("Попытка использовать механику Upgrade на объекте " + objectControl.ObjectId + " без Chain Control!", objectControl);
                return;
            }

            

            // Final states hide the indicator and skip loading params, so takeResources stays null
            // and UpdateSelectionByResources is false.
            if (chainControl == null || isLastState)
            {
                upgradeIndicator?.Hide();
                return;
            }

            upgradeIndicator?.Show(CanUse);

            progressBar = GetComponentInChildren<ElveTro.Gameplay.Indicators.ProgressBarIndicator>();
            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            takeResources = (objectControl.Params["Take Resources"] as ObjectResources);
            giveResources = (objectControl.Params["Give Resources"] as ObjectResources);
            // A null param gives a using time of 0.
            if (objectControl.Params["Using Time"] == null)
            {
                usingTime = 0;
                return;
            }
            usingTime = (float)objectControl.Params["Using Time"];
        }

        protected override void OnStart()
        {
            // Syncs the indicator once before the first resource update arrives.
            OnResourcesChanged(null);
            EM.StartListening(ResourceSystem.ResourceEventTypes.Update, OnResourcesChanged);
        }

        void OnResourcesChanged(object data)
        {
            // The indicator refreshes only while idle and not on the last state.
            if (State == States.Normal && !isLastState)
            {
                UpdateUpgradeIndicator();
            }
        }

        public void UpdateUpgradeIndicator()
        {
            upgradeIndicator?.Show(CanUse);
        }

        public override void OnUsingProcessDone()
        {
            ResourceSystem.ResourceSystem.PutResources(giveResources);
        }

        protected override void OnSelectionApproved()
        {
            if (isLastState)
            {
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
            } else
            {
                // Non-final states list the cost and reward; the final state shows only its name.
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources, giveResources);
            }
        }

        protected override void OnActionApproved()
        {
            EM.Trigger(EventTypes.UpgradeOnActionApprovedSound);
            ResourceSystem.ResourceSystem.GetResources(takeResources);
        }

        protected override void OnActionUnapproved()
        {
            // The flagged cost tooltip shows only for non-final states.
            if (!isLastState)
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources, null, true);
        }

        public override void OnStartUsing()
        {
            base.OnStartUsing();
            usingEffect?.Play(usingTime* UsingTimeMultiplier);
            usingAction = TimeManager.PutTimeActionAlterable(usingTime* UsingTimeMultiplier, (p) => {
                progressBar?.ShowProgressBar(p);
            }, OnEndUsing);
        }

        protected override void OnEndUsing()
        {
            base.OnEndUsing();
            // Only these object types raise UpgradeOnEndUsingBuilding.
            if(objectControl.GetObjectType() == ObjectType.FACTORY || objectControl.GetObjectType() == ObjectType.BASE || objectControl.GetObjectType() == ObjectType.ALTAIR)
            {
                EM.Trigger(EventTypes.UpgradeOnEndUsingBuilding);

            }
            // The chain advances before the reward tooltips are placed, and those tooltips use
            // this transform's position.
            chainControl?.NextState();
            progressBar?.HideProgressBar();

            if (showSpecialTooltip && giveResources!=null)
            {
                // Stacks one tooltip per reward, 0.5 apart, starting 0.5 above the object; three
                // rewards sit at y + 0.5, y + 1.0 and y + 1.5.
                int i = 0;
                foreach (KeyValuePair<string, int> giveResource in giveResources)
                {
                    if (i > 0)
                    {
                        var offset = i * 0.5f;
                        var tooltipPosition = new Vector3(transform.position.x, transform.position.y + .5f + offset, transform.position.z);
                        ObjectTooltipManager.ShowTooltip(giveResource.Key, "+" + giveResource.Value, tooltipPosition);
                    }
                    else
                    {
                        var tooltipPosition = new Vector3(transform.position.x, transform.position.y + .5f, transform.position.z);
                        ObjectTooltipManager.ShowTooltip(giveResource.Key, "+" + giveResource.Value, tooltipPosition);
                    }
                    i++;
                }

            }
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            // Refunds the cost taken in OnActionApproved.
            ResourceSystem.ResourceSystem.PutResources(takeResources);
        }
    }
}
