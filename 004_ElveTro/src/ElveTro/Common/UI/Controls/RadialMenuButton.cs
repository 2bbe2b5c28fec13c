/*
 * One button of a radial menu, set up from a RadialMenuItemData. Init loads three sprites by icon
 * name. The button re-checks whether it is interactable when enabled and when UpdateData is
 * called. On pointer down it notifies the parent RadialMenuControl, and on enter and exit it calls
 * the data's callbacks and tracks whether the pointer is over the button.
 */
using ElveTro.Common.Attributes;

namespace ElveTro.Common.UI.Controls
{
    public class RadialMenuButton : WorldUIButton
    {
        private RadialMenuItemData data;
        [ReadOnlyInInspector]
        [UnityEngine.SerializeField]
        private string iconName;
        /// <summary>
        /// True while the pointer is over the button. UpdateData uses it to replay OnEnter.
        /// </summary>
        bool onStay;

        /// <summary>
        /// Sprite paths come from the icon name. For example, "upgrade" loads
        /// "radial_menu/upgrade_normal", "radial_menu/upgrade_disable" and
        /// "radial_menu/upgrade_hover".
        /// </summary>
        public void Init(RadialMenuItemData data)
        {
            iconName = data.iconName;
            this.data = data;
            normalIcon = ImageBuffer.GetSprite($"radial_menu/{data.iconName}_normal");
            disableIcon = ImageBuffer.GetSprite($"radial_menu/{data.iconName}_disable");
            hoverIcon = ImageBuffer.GetSprite($"radial_menu/{data.iconName}_hover");
        }

        private void OnEnable()
        {
            // Before Init, data is null, so the interactable state is left unchanged.
            if (data != null)
            {
                interactable = data.checkInteractable();
            }
        }

        /// <summary>
        /// The button must be a direct child of a RadialMenuControl and must have been set up with
        /// Init.
        /// </summary>
        protected override void OnDown()
        {
            onStay = false;
            // A disabled button marks a child click, so the menu stays open. An enabled button
            // closes the menu. In both cases onDown then receives the interactable flag.
            if (!interactable)
                transform.parent.GetComponent<RadialMenuControl>().OnButtonClick();
            else
                transform.parent.GetComponent<RadialMenuControl>().Close();
            if (data.onDown != null)
                data.onDown(interactable);
        }

        protected override void OnEnter()
        {
            if (data.onEnter != null)
                data.onEnter(interactable);
            onStay = true;
        }

        protected override void OnExit()
        {
            if (data.onExit != null)
                data.onExit();
            onStay = false;
        }

        /// <summary>
        /// If the pointer is over the button, OnEnter runs again so the hover callbacks see the new
        /// interactable value.
        /// </summary>
        public void UpdateData()
        {
            if (data != null)
            {
                interactable = data.checkInteractable();
                if (onStay)
                    OnEnter();
            }
        }

        /// <summary>
        /// Returns null before Init.
        /// </summary>
        public string GetIconName()
        {
            return data != null ? data.iconName : null;
        }
    }
}
