/*
 * Triggers one ButtonClick event per press and release on this object; downCalled makes a release
 * without a preceding press here do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SliderTriggerSound : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool downCalled = false;
    public void OnPointerUp(PointerEventData eventData)
    {
        if (downCalled)
        {
            downCalled = false;
            EM.Trigger(EventTypes.ButtonClick);
        }       
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        downCalled = true;
    }
}
