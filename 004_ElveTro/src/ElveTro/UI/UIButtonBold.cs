/*
 * Shows a button's label in bold while the pointer is over it and returns it to normal when the
 * pointer leaves, using the event system's pointer handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElveTro.UI
{
    public class UIButtonBold : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] 
        private Text buttonText;

        public void OnPointerEnter(PointerEventData eventData)
        {
            buttonText.fontStyle = FontStyle.Bold;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            buttonText.fontStyle = FontStyle.Normal;
        }
    }
}
