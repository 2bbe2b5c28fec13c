using UnityEngine;
using ElveTro.Gameplay.Indicators;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class BlockActivation : ObjectMechanic
    {
        private bool isBlocked = false;
        
        /// <summary>
        /// A blocked object counts as busy, and ObjectControl.IsBusy then reports it busy.
        /// </summary>
        public override bool IsBusy => isBlocked;

        public void Block(bool isBlock)
        {
            isBlocked = isBlock;
            // The indicator is optional; with none present the flag still changes. It is found
            // while hidden too, so a second block shows it again.
            GetComponentInChildren<BlockIndicator>(true)?.gameObject.SetActive(isBlocked);
        }
    }
}
