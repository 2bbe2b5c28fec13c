using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Объекты, которые запускают обработку поля с помощью <seealso cref="MaintainingState"/>, нужно обязательно оснастить этим компонентом
    /// </summary>
    [RequireComponent(typeof(MaintainingState))]
    public class MaintainingProcessingDoneAction : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onProcessingDone;
        
        private void Start()
        {
            GetComponent<MaintainingState>().onProcessingDone += OnProcessingDone;
        }

        private void OnProcessingDone()
        {
            onProcessingDone.Invoke();
        }
    }

}
