/*
 * Spins a list of UI transforms every frame, each about the same shared axis at its own rate.
 */
using SYROVIO.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElveTro.UI
{
    
    [System.Serializable]
    public class RotationElement
    {
        public RectTransform tr;
        public float speed = 10f;
    }
    
    public class UIRotationElements : MonoBehaviour
    {
        [SerializeField] Vector3 axis;
        [SerializeField] private System.Collections.Generic.List<RotationElement> _rotationItems = new System.Collections.Generic.List<RotationElement>();
        
        private void Update()
        {
            // Transform.Rotate takes degrees, so axis (0,0,1) with speed 10 turns 10 degrees per
            // second about z; a negative speed reverses the direction.
            foreach (var element in this._rotationItems)
                element.tr.Rotate(axis * element.speed * Time.deltaTime);
        }
    }
}
