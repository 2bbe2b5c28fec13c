/*
 * Relays the sibling Generate component's onGenerateDone event to an Inspector-configured
 * UnityEvent, subscribing in Start; RequireComponent ensures the Generate is present.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    [RequireComponent(typeof(Generate))]
    public class GenerateProcessingDoneAction : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onGenerateDone;
        
        private void Start()
        {
            GetComponent<Generate>().onGenerateDone += OnGenerateDone;
        }

        private void OnGenerateDone()
        {
            onGenerateDone.Invoke();
        }
    }

}
