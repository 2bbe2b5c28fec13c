/*
 * Defers the inspector actions by a delay handed to TimeManager: Invoke registers them with
 * PutTimeAction, InvokeGlobal with PutTimeGlobalAction.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Times;

namespace ElveTro.Common.Events
{
  public class InvokeEventAfterTime : MonoBehaviour
  {
    [SerializeField] bool disableInSE;
    [SerializeField] UnityEvent actions;
    public void Invoke(float time)
    {
      // The delegate wraps UnityEvent.Invoke, so the listeners that exist when it fires are the
      // ones called.
      if(actions != null)
        TimeManager.PutTimeAction(time, actions.Invoke);
    }

    public void InvokeGlobal(float time)
    {
      if(actions != null)
        TimeManager.PutTimeGlobalAction(time, actions.Invoke);
    }
  }
}
