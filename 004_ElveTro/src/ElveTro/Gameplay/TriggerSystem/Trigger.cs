/*
 * A circular trigger zone that tracks whether a listener's circle overlaps it and reports enter,
 * stay and exit transitions. It registers itself with TriggerSystem in Start, then re-registers or
 * unregisters whenever the object is enabled or disabled. Each UpdateTrigger call compares the two
 * circles and keeps a single inside flag between calls, so the result depends on the previous
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Gameplay.TriggerSystem
{
    public class Trigger : MonoBehaviour
    {
        [SerializeField]
        private float radius = 1f;
        [SerializeField]
        private string id;

        private Transform m_Transform;

        /// <summary>
        /// Guards OnEnable and OnDisable. On the first enable Unity runs OnEnable before Start, so
        /// the first registration waits for Start, which also caches the transform that Position
        /// reads.
        /// </summary>
        private bool isStarted = false;
        private bool isStayTriggered = false;

        public string Id => id;
        public float Radius => radius;
        public Vector2 Position => m_Transform.position;

        public bool IsStayTriggered => isStayTriggered;

        private void Start()
        {
            m_Transform = transform;

            TriggerSystem.RegisterTrigger(this);
            isStarted = true;
        }

        void OnEnable()
        {
            if (isStarted)
                TriggerSystem.RegisterTrigger(this);
        }

        void OnDisable()
        {
            if (isStarted)
                TriggerSystem.UnregisterTrigger(this);
        }

        private void OnDrawGizmos()
        {
            // Cyan while a listener is inside, yellow otherwise, both at half alpha.
            if (isStayTriggered)
            {
                var color = Color.cyan;
                color.a = 0.5f;
                Gizmos.color = color;
            }
            else
            {
                var color = Color.yellow;
                color.a = 0.5f;
                Gizmos.color = color;
            }
            Gizmos.DrawSphere(transform.position, radius);
        }

        public TriggerResult UpdateTrigger(TriggerListener listener)
        {
            var col1Position = listener.Position;
            var col2Position = Position;

            var col1Radius = listener.Radius;
            var col2Radius = radius;

            var dx = col1Position.x - col2Position.x;
            var dy = col1Position.y - col2Position.y;

            // Squared values are compared, so no square root is taken. A listener at (0,0) with
            // radius 0.5 and a trigger at (1,0) with radius 1 give 1 < 2.25, an overlap. Circles
            // that exactly touch do not count as overlapping.
            var distanceSquared = (dx * dx) + (dy * dy);
            var radiusSum = col1Radius + col2Radius;

            var radiusSumSquared = radiusSum * radiusSum;

            var isOverlap = distanceSquared < radiusSumSquared;

            if (isOverlap)
            {
                if (!isStayTriggered)
                {
                    isStayTriggered = true;
                    Debug.Log("OnEnter");
                    return TriggerResult.Enter;
                }
                else
                {
                    Debug.Log("OnStay");
                    return TriggerResult.Stay;
                }
            }
            else
            {
                if (isStayTriggered)
                {
                    isStayTriggered = false;
                    Debug.Log("OnExit");
                    return TriggerResult.Exit;
                }
            }

            // Reached only when the circles are apart and the trigger was already marked outside.
            return TriggerResult.None;
        }
    }
}
