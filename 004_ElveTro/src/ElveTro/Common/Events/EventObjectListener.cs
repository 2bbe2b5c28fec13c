/*
 * Reacts to the two object-trigger events sent through EM. Awake subscribes to EventObjectTrigger
 * and EventObjectTrigger2. When an event's payload equals listenerId, the component invokes that
 * event's inspector UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Common.Events
{
  public class EventObjectListener : MonoBehaviour
  {
    [SerializeField] string listenerId;

    [SerializeField] UnityEvent actions;
    [SerializeField] UnityEvent actions2;

    [SerializeField] UnityEvent actionsSEOnly;
    [SerializeField] UnityEvent actions2_SEOnly;

    [SerializeField] UnityEvent actionsCEOnly;
    [SerializeField] UnityEvent actions2_CEOnly;
    void Awake()
    {
      EM.StartListening(EventTypes.EventObjectTrigger, OnTriggered);
      EM.StartListening(EventTypes.EventObjectTrigger2, OnTriggered2);
    }

    public void OnTriggered(object data)
    {
      // The payload is cast to string, so senders pass the id as a string; the comparison is exact
      // and case-sensitive.
      if((string)data == listenerId)
      {
        actions.Invoke();
        actionsCEOnly.Invoke();
      }
    }
    public void OnTriggered2(object data)
    {
      if((string)data == listenerId)
      {
        actions2.Invoke();
        actions2_CEOnly.Invoke();
      }
    }
  }
}
