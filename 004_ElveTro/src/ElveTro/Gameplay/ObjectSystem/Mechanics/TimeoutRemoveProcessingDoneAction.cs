/*
 * Forwards the TimeoutRemove component's onProcessingDone event to a UnityEvent configured in the
 * inspector, subscribing in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    [RequireComponent(typeof(TimeoutRemove))]
    public class TimeoutRemoveProcessingDoneAction : MonoBehaviour
    {
        [SerializeField]
        UnityEvent onProcessingDone;
        private void Start()
        {
            GetComponent<TimeoutRemove>().onProcessingDone += OnProcessingDone;
        }

        void OnProcessingDone()
        {
            onProcessingDone.Invoke();
        }
    }
}
