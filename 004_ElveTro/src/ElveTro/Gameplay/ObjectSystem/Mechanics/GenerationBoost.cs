/*
 * Offers a boost through a radial menu: clicking the object opens the menu, and pressing its
 * single item queues the activation with the ActivateProcessor. The resources it gives and its
 * using time come from ObjectSettings entries looked up by the object's "Special Id" param. When
 * use starts, a timer of usingTime ends it, and the resources copied at that moment are added to
 * the ResourceSystem in OnUsingProcessDone.
 */
using Newtonsoft.Json.Linq;
using SYROVIO.Container;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.UI;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class GenerationBoost : InteractableMechanic
    {
        private RadialMenuControl radialMenu;
        private ObjectResources giveResources;
        private float usingTime;
        public override bool CanSelect
        {
            // Hover selection is blocked while the radial menu is open.
            get { return !radialMenu.IsEnabled; }
        }

        protected override void OnAwake()
        {
            radialMenu = GetComponentInChildren<RadialMenuControl>(true);
            radialMenu.onClosed += () => { TooltipInfo.Deactivate(gameObject); };
            // Every resource update refreshes the menu's data, including while the menu is closed.
            EM.StartListening(ResourceSystem.ResourceEventTypes.Update, (o) => { radialMenu?.UpdateData(); });
            string specialId = objectControl.Params["Special Id"] as string;
            var data = SGContainer.Get<ObjectSettings>().Get(specialId);
            giveResources = data["Give Resources"] as ObjectResources;
            // Unboxing cast: this throws unless "Using Time" holds a boxed float.
            usingTime = (float)data["Using Time"];
            var constructorResources = GetComponentInParent<ConstructionResources>();
            RadialMenuItemData boostRadialMenuItem = new RadialMenuItemData()
            {
                iconName = "boost",
                checkInteractable = () =>
                {
                    // The boost item is reported as usable regardless of resources or state.
                    return true;
                },
                
                onEnter = (interactable) =>
                {
                    tooltipIndicator?.Show(Localization.Get("BOOST"), this.gameObject, gives: giveResources);
                },
                
                onDown = (interactable) =>
                {
                    // interactable is false when the item cannot be used now; the tooltip is then
                    // shown in its disabled form (isMissing: true).
                    if (interactable)
                    {
                        // This passes the same PreProcessActivation gate as the base click.
                        // WaitingQueue makes the object busy, and a later click cancels the action
                        // through OnMouseDown.
                        if(activateProcessor.PreProcessActivation(this))
                        {
                            activateProcessor.ProcessActivation(this);
                            tooltipIndicator?.Hide();
                            HideSelection();
                            State = States.WaitingQueue;
                        }
                    }
                    else
                    {
                        tooltipIndicator?.Show(Localization.Get(objectControl.ObjectId), this.gameObject, gives: giveResources, isMissing: true);
                    }
                },
                onExit = () => { TooltipInfo.Deactivate(gameObject); }
            };
            radialMenu.Init( boostRadialMenuItem);
        }

        protected override void OnMouseDown()
        {
            // A click on a queued action cancels it, and a busy object ignores the click.
            // Otherwise the menu opens, and HideSelection is reached only on that path, because
            // the other two branches return.
            if (State == States.WaitingQueue && CanCancel)
            {
                CancelActionActivate();
                return;
            }else if (objectControl.IsBusy)
            {
                return;
            }
            else
            {
                radialMenu.Show();
            }
            HideSelection();
        }

        public override void OnStartUsing()
        {
            base.OnStartUsing();
            // This timer only ends the use; no progress bar is driven.
            TimeManager.PutTimeActionAlterable(usingTime, OnEndUsing);
            if (giveResources != null)
            {
                // _toSend keeps its value from an earlier use when giveResources is null.
                _toSend = giveResources.Copy();
            }
        }

        private ObjectResources _toSend;
        public override void OnUsingProcessDone()
        {
            if (_toSend != null)
            {
                ResourceSystem.ResourceSystem.PutResources(_toSend);
            }
        }
    }
}
