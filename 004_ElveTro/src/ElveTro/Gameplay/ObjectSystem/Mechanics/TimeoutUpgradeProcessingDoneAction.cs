/*
 * Forwards the TimeoutUpgrade component's onProcessingDone event to a UnityEvent configured in the
 * inspector, subscribing in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    [RequireComponent(typeof(TimeoutUpgrade))]
    public class TimeoutUpgradeProcessingDoneAction : MonoBehaviour
    {
        [SerializeField]
        UnityEvent onProcessingDone;
        private void Start()
        {
            GetComponent<TimeoutUpgrade>().onProcessingDone += OnProcessingDone;
        }

        void OnProcessingDone()
        {
            onProcessingDone.Invoke();
        }
    }
}
