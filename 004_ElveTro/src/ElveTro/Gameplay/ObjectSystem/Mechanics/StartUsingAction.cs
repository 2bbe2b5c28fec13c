/*
 * Forwards an InteractableMechanic's onStartUsing to a UnityEvent configured in the inspector,
 * subscribing in Start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{

    [RequireComponent(typeof(InteractableMechanic))]
    public class StartUsingAction : MonoBehaviour
    {
        [SerializeField]
        UnityEvent onStartUsing;
        private void Start()
        {
            GetComponent<InteractableMechanic>().onStartUsing += OnStartUsing;
        }

        void OnStartUsing()
        {
            onStartUsing.Invoke();
        }
    }
}
