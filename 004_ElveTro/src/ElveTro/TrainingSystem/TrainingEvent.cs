/*
 * Runs onDone when an AfterSlideTraining event carries this component's id, listening from Start
 * until destruction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.TrainingSystem
{
    public class TrainingEvent : MonoBehaviour
    {
        [SerializeField]
        private string id;

        [SerializeField]
        private UnityEvent onDone;

        // Use this for initialization
        private void Start()
        {
            EM.StartListening(EventTypes.AfterSlideTraining, OnSlideDone);
        }

        private void OnDestroy()
        {
            EM.StopListening(EventTypes.AfterSlideTraining, OnSlideDone);
        }

        private void OnSlideDone(object data)
        {
            // The payload must be a string or null; any other type makes this cast throw.
            var slideId = (string)data;
            if (slideId == id && onDone != null)
            {
                onDone.Invoke();
            }
        }
    }
}
