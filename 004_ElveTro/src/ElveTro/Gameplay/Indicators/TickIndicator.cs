/*
 * Shows the sprite tinted canCancelColor or normalColor, and Start hides it, so a Show made before
 * Start is undone.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class TickIndicator : MonoBehaviour
    {
        [SerializeField] private Color canCancelColor;
        [SerializeField] private Color normalColor;
        
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            Hide();
        }

        public void Show(bool canCancel)
        {
            spriteRenderer.enabled = true;
            if (canCancel)
            {
                spriteRenderer.color = canCancelColor;
            }
            else
            {
                spriteRenderer.color = normalColor;
            }
        }

        public void Hide()
        {
            spriteRenderer.enabled = false;
        }
    }
}
