/*
 * Base class for an object's mechanics, giving each one cached access to the ObjectControl on the
 * same GameObject, its template and its position, and requiring it to report IsBusy.
 */
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.ObjectSystem
{
    public abstract class ObjectMechanic : MonoBehaviour
    {
        private ObjectControl _objectControl;

        protected ObjectControl objectControl
        {
            get
            {
                if (_objectControl == null)
                {
                    _objectControl = GetComponent<ObjectControl>();
                }
                return _objectControl;
            }
        }

        protected ObjectTemplate template
        {
            get { return this.objectControl.Template; }
        }

        private Vector2 position = Vector2.zero;

        protected Vector2 Position
        {
            get
            {
                // Cached on first read and not updated when the object moves. An object at exactly
                // (0,0) is read again each time, because zero marks the empty cache.
                if (this.position == Vector2.zero)
                {
                    this.position = this.transform.position;
                }
                
                return this.position;
            }
        }

        private Transform _transform;

        private Transform Transform
        {
            get
            {
                if (_transform == null)
                {
                    _transform = transform;
                }

                return _transform;
            }
        }
        
        public abstract bool IsBusy { get; }
    }
}
