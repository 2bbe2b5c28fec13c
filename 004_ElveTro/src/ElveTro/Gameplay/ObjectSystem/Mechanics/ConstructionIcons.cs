/*
 * Switches three icon objects assigned in the inspector. SetBuildingState keeps the possible and
 * impossible building icons opposite to each other, OnActionApproved hides both, and
 * ChangePossibility toggles the change-possible icon on its own.
 */
using UnityEngine;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class ConstructionIcons : MonoBehaviour
    {
        #region FIELDS

        [SerializeField] private GameObject changePossible;
        [SerializeField] private GameObject possibleBuilding;
        [SerializeField] private GameObject impossibleBuilding;

        #endregion FIELDS

        #region METHODS

        /// <summary>
        /// Both icons stay hidden until the next SetBuildingState call.
        /// </summary>
        public void OnActionApproved()
        {
            possibleBuilding.SetActive(false);
            impossibleBuilding.SetActive(false);
        }

        public void SetBuildingState(bool enabled)
        {
            if (enabled)
            {
                possibleBuilding.SetActive(true);
                impossibleBuilding.SetActive(false);
            }
            else
            {
                possibleBuilding.SetActive(false);
                impossibleBuilding.SetActive(true);
            }
        }

        public void ChangePossibility(bool enabled)
        {
            changePossible.SetActive(enabled);
        }

        #endregion METHODS
    }
}
