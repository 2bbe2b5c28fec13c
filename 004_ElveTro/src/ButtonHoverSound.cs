/*
 * Raises ButtonHover each time the pointer enters this button's UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonHoverSound : MonoBehaviour, IPointerEnterHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        EM.Trigger(EventTypes.ButtonHover);
    }
}
