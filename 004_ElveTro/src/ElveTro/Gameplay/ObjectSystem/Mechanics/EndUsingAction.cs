/*
 * Passes an InteractableMechanic's end-of-use event on to a UnityEvent set up in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    [RequireComponent(typeof(InteractableMechanic))]
    public class EndUsingAction : MonoBehaviour
    {
        #region FIELDS

        [SerializeField] UnityEvent onEndUsing;

        #endregion FIELDS

        /// <summary>
        /// RequireComponent makes sure the mechanic exists, so subscribing in Start finds it.
        /// </summary>
        void Start() => GetComponent<InteractableMechanic>().onEndUsing += OnEndUsing;

        #region METHODS

        private void OnEndUsing() => onEndUsing.Invoke();

        #endregion METHODS
    }
}
