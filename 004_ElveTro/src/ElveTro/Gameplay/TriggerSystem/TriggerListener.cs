/*
 * A point with a radius that gets enter, stay and exit notifications from triggers registered to
 * it under the same id. It registers with TriggerSystem in Start and on every later enable, and
 * unregisters on disable. TriggerSystem calls OnUpdate every frame, which asks each registered
 * trigger to evaluate itself against this listener and raises the matching event. IsStayTriggered
 * holds for the frame when any trigger reports a stay, and the gizmo then draws cyan instead of
 * yellow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Gameplay.TriggerSystem
{
    public class TriggerListener : MonoBehaviour
    {
        [SerializeField] private float radius = 1f;
        [SerializeField] private string id;
        
        /// <summary>
        /// OnEnable runs before Start on the first activation, so registration there is skipped
        /// until Start has run once. After that, enable and disable register and unregister the
        /// listener.
        /// </summary>
        private bool isStarted;

        public string Id => id;

        public float Radius => radius;

        private LinkedList<Trigger> triggers = new LinkedList<Trigger>();

        private Transform m_Transform;

        /// <summary>
        /// Drops z by converting to Vector2. It only works after Start has set m_Transform.
        /// </summary>
        public Vector2 Position => m_Transform.position;

        public event Action<Trigger> onTriggerEnter;
        public event Action<Trigger> onTriggerExit;
        public event Action<Trigger> onTriggerStay;

        public bool IsStayTriggered => isStayTriggered;

        private bool isStayTriggered;

        private void Start()
        {
            m_Transform = transform;
            
            TriggerSystem.RegisterListener(this);
            isStarted = true;
        }

        private void OnEnable()
        {
            if (isStarted)
                TriggerSystem.RegisterListener(this);
        }

        private void OnDisable()
        {
            if (isStarted)
                TriggerSystem.UnregisterListener(this);
        }

        /// <summary>
        /// Ignores duplicates. Contains is a linear scan of the list.
        /// </summary>
        internal void RegisterTrigger(Trigger trigger)
        {
            if (!triggers.Contains(trigger))
                triggers.AddLast(trigger);
        }

        internal void UnregisterTrigger(Trigger trigger)
        {
            if (triggers.Contains(trigger))
                triggers.Remove(trigger);
        }

        public void OnUpdate()
        {
            // Reset at the start of each pass, so the flag reflects only this OnUpdate call.
            isStayTriggered = false;
            
            // Handlers must not add or remove triggers on this listener during the loop, because
            // changing a LinkedList while enumerating it throws.
            foreach (var trigger in triggers)
            {
                var result = trigger.UpdateTrigger(this);

                // Any one trigger reporting a stay sets the flag, whatever result it returned.
                if (trigger.IsStayTriggered)
                    isStayTriggered = true;
                
                // Any other result raises no event.
                switch (result)
                {
                    case TriggerResult.Enter:
                        onTriggerEnter?.Invoke(trigger);
                        break;
                    case TriggerResult.Exit:
                        onTriggerExit?.Invoke(trigger);
                        break;
                    case TriggerResult.Stay:
                        onTriggerStay?.Invoke(trigger);
                        break;
                }
            }
        }

        private void OnDrawGizmos()
        {
            
            if (isStayTriggered)
            {
                var _color = Color.cyan;
                _color.a = 0.5f;
                Gizmos.color = _color;
            }
            else
            {
                var _color = Color.yellow;
                _color.a = 0.5f;
                Gizmos.color = _color;
            }
            
            // Uses transform rather than m_Transform, which stays unset until Start, so the sphere
            // also draws outside play mode.
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}
