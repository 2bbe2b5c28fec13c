/*
 * Shows the SpriteSwap with sprite 1 when active and sprite 0 when not, or hides it, so the swap
 * needs at least two sprites.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class UpgradeIndicator : MonoBehaviour
    {
        [SerializeField] private SpriteSwap spriteSwap;

        public void Show(bool active)
        {
            spriteSwap.SetEnabled(true);
            spriteSwap.Swap(active ? 1 : 0);
        }

        public void Hide()
        {
            spriteSwap.SetEnabled(false);
        }

    }
}
