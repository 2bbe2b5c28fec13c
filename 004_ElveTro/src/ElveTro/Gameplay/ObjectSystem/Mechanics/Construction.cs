/*
 * Shows a radial menu of build options taken from the chains listed under the parent chain. It
 * charges the chosen option's cost, runs a timed build, then pays out the option's output and
 * switches the parent chain to that option's state. OnAwake fills the shared constructionOptions
 * array, and the menu callbacks set currentOptionIndex. OnStartUsing, OnEndUsing and
 * OnActionCanceled all index the array by currentOptionIndex, so a menu click must come before use
 * starts. Each cost is added to a ConstructionResources total on the parent, which cancelling
 * reduces and demolition refunds.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Common.Times;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.UI;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class Construction : InteractableMechanic, IUsingTimeMultiplier
    {
        #region FIELDS

        /// <summary>
        /// Scales each option's usingTime to give the build duration; it is visible in the
        /// inspector but not editable there.
        /// </summary>
        [ReadOnlyInInspector]
        [SerializeField] private float usingTimeMultiplier = 1.0f;

        private ConstructionIcons constructionIcons;
        private ConstructionOption[] constructionOptions;
        /// <summary>
        /// Index of the option last chosen in the menu; option i belongs to parent chain state i +
        /// 1.
        /// </summary>
        private int currentOptionIndex;

        private RadialMenuControl radialMenu;
        private TimeActionAlterable usingAction;
        private ProgressBarIndicator progressBar;
        private PlayUsingEffect usingEffect;

        /// <summary>
        /// While true, clicks on this object are ignored.
        /// </summary>
        private bool isCooldown;

        #endregion FIELDS

        #region PROPERTIES

        public float UsingTimeMultiplier
        {
            // Super speed debug mode turns the multiplier into zero, so builds finish at once:
            // usingTime 10 with multiplier 1.5 gives 15 seconds, and 0 in that mode.
            get => usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1);
            set
            {
                usingTimeMultiplier = value;
                // Retimes a build that is already running; it goes through the getter, so super
                // speed mode still applies.
                if (usingAction != null) { usingAction.SetTime(constructionOptions[currentOptionIndex].usingTime * UsingTimeMultiplier); }
            }
        }

        public override bool CanSelect => !radialMenu.IsEnabled;
        /// <summary>
        /// True as soon as any one option is affordable right now; with no options it is false.
        /// </summary>
        public override bool CanUse
        {
            get
            {
                foreach (var option in constructionOptions)
                {
                    if (option.itemData.checkInteractable()) { return true; }
                }

                return false;
            }
        }

        protected override bool UpdateSelectionByResources => true;

        #endregion PROPERTIES

#pragma warning disable CC0091 // Use static method
        protected override void OnAwake()
        {
            // ПОДПИСКИ

            EM.StartListening(EventTypes.UpdateConstruction, OnResourcesUpdated);

            // ИНИЦИАЛИЗИРУЕМ КОМПОНЕНТЫ

            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            // Passing true also finds the menu while it is inactive, since it starts hidden.
            radialMenu = GetComponentInChildren<RadialMenuControl>(true);
            radialMenu.onClosed += () => TooltipInfo.Deactivate(gameObject);

            EM.StartListening(ResourceEventTypes.Update, (object data) => radialMenu?.UpdateData());

            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            // СОБИРАЕМ ВАРИАНТЫ ИЗ ДОЧЕРНИХ ФАБРИК И СОЗДАЕМ RADIAL MENU

            var thisChain = transform.parent.GetComponent<ChainControl>();

            // The loop below reads parent states from 1 upward, one option per state, so fewer
            // than two states leaves nothing to build.
            if (thisChain.StateCount <= 1) { throw new ArgumentException("Для нормальной работы фабрики строительства вы должны указать хотябы одну фабрику."); }

            // One slot per listed chain: a parent with 4 states gives 3 options.
            var thisChainsChild = new ChainControl[thisChain.StateCount - 1];

            for (var i = 1; i < thisChain.StateCount; i++)
            {
                var childChain = thisChain.GetState(i).GetComponent<ChainControl>();

                if (childChain == null) { throw new ArgumentException("Для нормальной работы фабрики строительства перечисленные фабрики должны быть ChainControl."); }

                // State 0 of each child chain supplies the option's id and settings data.
                if (childChain.StateCount == 0) { throw new ArgumentException("Для нормальной работы фабрики строительства перечисленные фабрики должны содержать хотябы один объект с ObjectControl и механикой Generate."); }

                var childObjControlLvl0 = childChain.GetState(0).GetComponent<ObjectControl>();

                thisChainsChild[i - 1] = childChain;
            }

            var objSettings = SGContainer.Get<ObjectSettings>();

            constructionOptions = new ConstructionOption[thisChainsChild.Length];

            for (var i = 0; i < thisChainsChild.Length; i++)
            {
                // The level 0 object keys the settings lookup, and the level 1 object's id names
                // the option in the tooltip.
                var objControlLvl0 = thisChainsChild[i].GetState(0).GetComponent<ObjectControl>();
                var objControlLvl1 = thisChainsChild[i].GetState(1).GetComponent<ObjectControl>();

                var objData = objSettings.Get(objControlLvl0.ObjectId);

                if (objData == null) { throw new ApplicationException("Данные для объекта с id:" + objControlLvl0.ObjectId + " не найдены, объект " + name + " будет отключен!"); }

                constructionOptions[i] = new ConstructionOption();
                constructionOptions[i].id = objControlLvl0.ObjectId;
                // The `as` casts leave null when the entry is not ObjectResources; a null give
                // list means OnEndUsing pays nothing out.
                constructionOptions[i].giveResources = objData["Give Resources"] as ObjectResources;
                constructionOptions[i].takeResources = objData["Take Resources"] as ObjectResources;
                // The explicit cast unboxes, so it throws unless the stored value is a boxed
                // float.
                constructionOptions[i].usingTime = (float)objData["Using Time"];

                var workers = (List<string>)objData["Workers"];
                // Copying i gives each lambda its own option; capturing the loop variable would
                // leave every lambda holding its final value, Length.
                var index = i;

                constructionOptions[i].itemData = new RadialMenuItemData()
                {
                    iconName = objData["Special Id"] as string,
                    checkInteractable = () => ResourceSystem.ResourceSystem.CheckResources(constructionOptions[index].takeResources),
                    onEnter = (bool interactable) =>
                    {
                        tooltipIndicator?.Show(Localization.Get(objControlLvl1.ObjectId), gameObject, constructionOptions[index].takeResources);

                        if (workers != null)
                        {
                            // One listed worker sets that worker's cursor, while zero, several or
                            // a null list clear the cursor.
                            if (workers.Count == 1) { CursorManager.SetCursor(workers.FirstOrDefault()); }
                            else { CursorManager.SetCursor(""); }
                        }
                        else { CursorManager.SetCursor(""); }
                    },
                    onDown = (bool interactable) =>
                    {
                        if (interactable)
                        {
                            // Workers are handed over before PreProcessActivation, so that check
                            // sees the workers this option needs.
                            if (activateProcessor is CharacterActivationProcessor characterProcessor) { characterProcessor.SetWorkers(workers); }

                            if (activateProcessor.PreProcessActivation(this))
                            {
                                constructionIcons = GetComponentInParent<ConstructionIcons>();
                                if (constructionIcons != null) { constructionIcons.OnActionApproved(); }

                                activateProcessor.ProcessActivation(this);

                                tooltipIndicator?.Hide();

                                HideSelection();

                                // WaitingQueue lets OnMouseDown cancel the build and keeps
                                // OnResourcesUpdated from changing the icons.
                                State = States.WaitingQueue;
                                // Set here, before use starts, because OnStartUsing, OnEndUsing
                                // and OnActionCanceled all read this index.
                                currentOptionIndex = index;
                                ResourceSystem.ResourceSystem.GetResources(constructionOptions[index].takeResources);
                                EM.Trigger(EventTypes.UpgradeClick);

                                var constructionResources = GetComponentInParent<ConstructionResources>();

                                // Created on the first purchase, so later builds add to the same
                                // running total that demolition refunds.
                                if (constructionResources == null) { constructionResources = transform.parent.gameObject.AddComponent<ConstructionResources>(); }

                                // Adds this cost to the total, so two builds costing 5 wood each
                                // leave 10 wood recorded.
                                constructionResources.spentResources += constructionOptions[index].takeResources;
                            }
                        }
                        else
                        {
                            // When the option is unaffordable, the tooltip is shown with its last
                            // flag set and an error click plays instead of building.
                            tooltipIndicator?.Show(Localization.Get(objControlLvl1.ObjectId), gameObject, constructionOptions[index].takeResources, null, true);
                            EM.Trigger(EventTypes.ErrorClick);
                        }
                    },
                    onExit = () => TooltipInfo.Deactivate(gameObject)
                };
            }

            // Menu items keep option order, so item i runs option i's callbacks.
            radialMenu.Init(constructionOptions.Select(x => x.itemData).ToArray());
        }
#pragma warning restore CC0091 // Use static method

        protected override void OnMouseDown()
        {
            // A queued build is cancelled before the busy check, so a click can cancel even while
            // the object is busy.
            if (isCooldown) { return; }

            if (State == States.WaitingQueue && CanCancel) { CancelActionActivate(); return; }

            if (objectControl.IsBusy) { return; }

            tooltipIndicator?.Hide();

            radialMenu.Show();
            HideSelection();
        }

        protected override void OnCursorDraw() => CursorManager.SetCursor("");

        public override void OnStartUsing()
        {
            base.OnStartUsing();

            // Gives the effect the same duration as the timed action below.
            usingEffect?.Play(constructionOptions[currentOptionIndex].usingTime * UsingTimeMultiplier);

            // Reports progress to the bar and calls OnEndUsing when the time runs out; the handle
            // is kept so the UsingTimeMultiplier setter can retime it.
            usingAction = TimeManager.PutTimeActionAlterable(constructionOptions[currentOptionIndex].usingTime * UsingTimeMultiplier,
            (p) => progressBar?.ShowProgressBar(p),
            () => OnEndUsing());
        }

        protected override void OnEndUsing()
        {
            constructionIcons = GetComponentInParent<ConstructionIcons>();

            if (constructionIcons != null) { constructionIcons.ChangePossibility(true); }

            base.OnEndUsing();

            EM.Trigger(EventTypes.ConstructionEndUsingSound);

            progressBar?.HideProgressBar();

            if (constructionOptions[currentOptionIndex].giveResources != null)
            {
                ResourceSystem.ResourceSystem.PutResources(constructionOptions[currentOptionIndex].giveResources);
            }

            // Maps option i back to parent state i + 1, the reverse of the collection loop: option
            // 0 goes to state 1.
            GetComponentInParent<ChainControl>().SetState(currentOptionIndex + 1);

            // After the switch, the processor's workers are reset to this object's own "Workers"
            // entry.
            if (activateProcessor is CharacterActivationProcessor characterProcessor) { characterProcessor.SetWorkers((List<string>)objectControl.Params["Workers"]); }
        }

        protected override void OnSelectionApproved()
        {
            if (!radialMenu.IsEnabled)
            {
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
            }
        }

        public override void OnActionCanceled()
        {
            base.OnActionCanceled();
            // Refunds the cost of the cancelled option in full, and takes it out of what a
            // demolition refunds.
            ResourceSystem.ResourceSystem.PutResources(constructionOptions[currentOptionIndex].takeResources);
            var constructionResources = GetComponentInParent<ConstructionResources>();
            // Subtracts the refunded amount of each resource, key by key, from the running total.
            foreach (var r in constructionOptions[currentOptionIndex].takeResources) { constructionResources.spentResources[r.Key] -= r.Value; }
        }

        #region CALLBACKS

        /// <summary>
        /// Subscribed in OnAwake to the UpdateConstruction event.
        /// </summary>
        [UsedImplicitly]
        public void OnResourcesUpdated()
        {
            constructionIcons = GetComponentInParent<ConstructionIcons>();

            // Проверяем может ли текущее здание улучшиться
            foreach (var option in constructionOptions)
            {
                if (option.itemData.checkInteractable())
                {
                    // The first affordable option marks building as possible and stops the scan;
                    // while WaitingQueue the icons are left unchanged.
                    if (constructionIcons != null && State != States.WaitingQueue) { constructionIcons.SetBuildingState(true); }
                    return;
                }
            }

            // Если не может - устанавливаем соответствующий флаг
            if (constructionIcons != null && State != States.WaitingQueue) { constructionIcons.SetBuildingState(false); }
        }

        #endregion CALLBACKS
    }
}
