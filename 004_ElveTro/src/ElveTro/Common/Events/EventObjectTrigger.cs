using UnityEngine;

namespace ElveTro.Common.Events
{
  public class EventObjectTrigger : MonoBehaviour
  {
    [SerializeField] string triggerId;

    public void Trigger()
    {
      EM.Trigger(EventTypes.Object_Lisneter_PRESSED, triggerId);
    }

    public void Trigger2()
    {
      EM.Trigger(EventTypes.Object_Lisneter_PRESSED2, triggerId);
    }
  }
}
