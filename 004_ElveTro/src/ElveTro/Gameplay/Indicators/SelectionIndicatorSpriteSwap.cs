/*
 * Shows the selection by swapping between two sprites instead of tinting. It neither sets _enabled
 * nor raises ObjectChosen. MakeVisible and MakeInvisible set the renderer colour to white with
 * alpha 1 or 0, which takes effect at once. Unlike the base class, it has no null guard, so a
 * SpriteRenderer must be present.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class SelectionIndicatorSpriteSwap : SelectionIndicator
    {
        [SerializeField] private Sprite blockedSprite;
        [SerializeField] private Sprite normalSprite;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }


        private void OnEnable()
        {
            HideSelection();
        }

        public override void ShowSelection(bool canActivate)
        {
            spriteRenderer.enabled = true;
            spriteRenderer.sprite = canActivate ? normalSprite : blockedSprite;
        }

        public override void HideSelection()
        {
            spriteRenderer.enabled = false;
        }

        public override void MakeVisible()
        {
            spriteRenderer.color = new Color(1, 1, 1, 1);
        }

        public override void MakeInvisible()
        {
            spriteRenderer.color = new Color(1, 1, 1, 0);
        }
    }
}
