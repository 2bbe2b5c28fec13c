/*
 * Inspector-callable sender that broadcasts triggerId through EM as one of two event types, which
 * EventObjectListener matches against its listenerId.
 */
using UnityEngine;

namespace ElveTro.Common.Events
{
  public class EventObjectTrigger : MonoBehaviour
  {
    [SerializeField] string triggerId;

    public void Trigger()
    {
      EM.Trigger(EventTypes.EventObjectTrigger, triggerId);
    }

    public void Trigger2()
    {
      EM.Trigger(EventTypes.EventObjectTrigger2, triggerId);
    }
  }
}
