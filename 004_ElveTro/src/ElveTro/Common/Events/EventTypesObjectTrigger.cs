/*
 * Broadcasts the EventTypes event whose field name is set in eventName; any exception from the
 * field lookup or from the trigger is caught and logged as an error instead of thrown.
 */
using UnityEngine;

namespace ElveTro.Common.Events
{
  public class EventTypesObjectTrigger : MonoBehaviour
  {
    [SerializeField]
    string eventName;

    public void Trigger()
    {
      if(eventName != null)
      {
        try
        {
          var prop = typeof(EventTypes).GetField(eventName);
          EM.Trigger((int)prop.GetValue(null));
        }
        catch
        {
          Debug.LogError("Неудачная попытка использования Event Types Object Trigger!");
        }
      }
    }
  }
}
