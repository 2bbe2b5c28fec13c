/*
 * Looks up the public static field of EventTypes named in eventName, subscribes to that event id,
 * and on each occurrence invokes the next UnityEvent in actions.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Attributes;

namespace ElveTro.Common.Events
{
  public class EventTypesObjectListener : MonoBehaviour
  {
    [SerializeField] UnityEvent[] actions;
    [SerializeField] string eventName;

    [SerializeField, ReadOnlyInInspector] int count;
    void Awake()
    {
      if(eventName != null)
      {
        // eventName must match a field of EventTypes exactly, and that field must hold an int.
        var prop = typeof(EventTypes).GetField(eventName);
        EM.StartListening((int)prop.GetValue(null), OnTriggered);
      }
    }

    public void OnTriggered()
    {
      // count grows on every event, even past the end of the array, so each action fires at most
      // once; with 2 actions, a third event only sets count to 3.
      if(actions != null && count < actions.Length && actions.Length > 0)
        actions[count].Invoke();
      count++;
    }
  }
}
