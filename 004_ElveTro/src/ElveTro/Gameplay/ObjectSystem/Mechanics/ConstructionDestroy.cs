/*
 * Shows a single "destroy" item in a radial menu that is always enabled. Choosing it sets the
 * parent chain to state 1 and the grandparent chain to state 0, hides the grandparent's
 * change-possible icon, then refunds and clears the spent total in ConstructionResources. The menu
 * callbacks use the ConstructionResources found during OnAwake.
 */
using UnityEngine;
using ElveTro.Common.UI.Controls;
using ElveTro.UI;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class ConstructionDestroy : InteractableMechanic
    {
        #region FIELDS

        private RadialMenuControl radialMenu;

        #endregion FIELDS

        #region PROPERTIES

        public override bool CanSelect => !radialMenu.IsEnabled;
        /// <summary>
        /// This mechanic never shows a selection highlight.
        /// </summary>
        public override bool CanShowSelection => false;

        #endregion PROPERTIES

        protected override void OnAwake()
        {
            radialMenu = GetComponentInChildren<RadialMenuControl>(true);
            radialMenu.onClosed += () => TooltipInfo.Deactivate(gameObject);

            EM.StartListening(ResourceEventTypes.Update, (object data) => radialMenu?.UpdateData());

            var constructionResources = GetComponentInParent<ConstructionResources>();

            // ИНИЦИАЛИЗИРУЕМ RADIAL MENU

            var destroyRadialMenuItem = new RadialMenuItemData()
            {
                iconName = "destroy",
                checkInteractable = () => true,
                onEnter = (bool interactable) =>
                {
                    // Previews the refund by passing the spent total, or null when there is no
                    // record.
                    tooltipIndicator?.Show(Localization.Get("DESTROY"), gameObject, null, constructionResources?.spentResources, false);
                },
                onDown = (bool interactable) =>
                {
                    EM.Trigger(EventTypes.ConstructionDestroyConfirmSound);

                    // The parent chain is switched before the grandparent; both lookups start from
                    // this transform.
                    GetComponentInParent<ChainControl>().SetState(1);
                    transform.parent.parent.GetComponent<ChainControl>().SetState(0);

                    var constructionIcons = transform.parent.parent.GetComponent<ConstructionIcons>();

                    if (constructionIcons != null) { constructionIcons.ChangePossibility(false); }

                    if (constructionResources != null && constructionResources.spentResources != null)
                    {
                        ResourceSystem.ResourceSystem.PutResources(constructionResources.spentResources);
                        // Clearing after the refund stops a later demolition from paying the same
                        // costs back again.
                        constructionResources.spentResources.Clear();
                    }

                    tooltipIndicator?.Hide();
                },
                onExit = () => TooltipInfo.Deactivate(gameObject)
            };

            radialMenu.Init(destroyRadialMenuItem);
        }

        protected override void OnMouseDown()
        {
            // A queued action is cancelled before the busy check, as in Construction.
            if (State == States.WaitingQueue && CanCancel) { CancelActionActivate(); return; }

            if (objectControl.IsBusy) { return; }

            tooltipIndicator?.Hide();

            radialMenu.Show();
            HideSelection();
        }

        protected override void OnSelectionApproved()
        {
            // Shows the name tooltip only while the menu is closed, so it does not cover the menu.
            if (!radialMenu.IsEnabled)
            {
                tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id));
            }
        }

    }
}
