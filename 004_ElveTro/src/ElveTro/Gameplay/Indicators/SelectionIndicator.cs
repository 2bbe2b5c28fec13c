/*
 * Shows or hides a SpriteRenderer selection highlight, tinted normalColor when the object can be
 * activated and blockedColor when it cannot. An activatable show also sets _enabled and raises
 * ObjectChosen. MakeVisible and MakeInvisible change only the stored colours' alpha, so they take
 * effect at the next ShowSelection, not on the renderer right away.
 */
using UnityEngine;
using ElveTro.Gameplay.CharacterSystem;

namespace ElveTro.Gameplay.Indicators
{
    public class SelectionIndicator : MonoBehaviour
    {
        [SerializeField] public Color blockedColor;
        [SerializeField] public Color normalColor;

        /// <summary>
        /// True only after the last show was activatable; HideSelection does not reset it.
        /// </summary>
        public bool _enabled = false;

        protected SpriteRenderer spriteRenderer;

        public bool rendererEnabled => spriteRenderer.enabled;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            // Each time the object is enabled, it starts with the highlight hidden.
            HideSelection();
        }

        public virtual void ShowSelection(bool canActivate)
        {
            // Returns without doing anything when no SpriteRenderer was found on Awake.
            if (spriteRenderer == null)
                return;
            spriteRenderer.enabled = true;

            if (canActivate)
            {
                spriteRenderer.color = normalColor;
                _enabled = true;
                EM.Trigger(EventTypes.ObjectChosen);
            }
            else
            {
                spriteRenderer.color = blockedColor;
                _enabled = false;
            }
        }

        public virtual void HideSelection()
        {
            if (spriteRenderer == null)
                return;
            spriteRenderer.enabled = false;
        }

        public virtual void MakeVisible()
        {
            // Keeps the RGB and sets alpha to 1; MakeInvisible sets alpha to 0 the same way.
            blockedColor = new Color(blockedColor.r, blockedColor.g, blockedColor.b, 1);
            normalColor = new Color(normalColor.r, normalColor.g, normalColor.b, 1);
        }

        public virtual void MakeInvisible()
        {
            blockedColor = new Color(blockedColor.r, blockedColor.g, blockedColor.b, 0);
            normalColor = new Color(normalColor.r, normalColor.g, normalColor.b, 0);
        }

    }

}
