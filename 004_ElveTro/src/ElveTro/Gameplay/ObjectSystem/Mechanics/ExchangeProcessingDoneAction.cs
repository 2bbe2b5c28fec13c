using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Компонент, который завязывается на событие из механики Exchange, и может 
    /// производить какие-либо действия после окончательно обработки заказа.
    /// </summary>
    [RequireComponent(typeof(Exchange))]
    public class ExchangeProcessingDoneAction : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onProcessingDone;

        private void Start()
        {
            // Subscribes in Start, after Exchange exists, and never unsubscribes.
            GetComponent<Exchange>().onProcessingDone += OnProcessingDone;
        }

        private void OnProcessingDone()
        {
            onProcessingDone.Invoke();
        }
    }
}
