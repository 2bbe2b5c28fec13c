/*
 * Fires the inspector actions when asked, gated by the InteractableMechanic on linkedObject:
 * normally only when CheckActivationPossibility returns true, or, with invokeOnBlocked set, only
 * when it returns false. The disabled flag blocks firing entirely and is toggled through Disable.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

namespace ElveTro.Common.Events
{
  public class InvokeEventOnPath : MonoBehaviour
  {
    [SerializeField] UnityEvent actions;
    [SerializeField] GameObject linkedObject;

    [SerializeField] public bool disabled;
    [SerializeField] public bool invokeOnBlocked;

    InteractableMechanic mechanic;

    public void Awake()
    {
      // Looked up once, so linkedObject must already carry the mechanic when this component wakes.
      mechanic = linkedObject.GetComponent<InteractableMechanic>();
    }

    public void Invoke()
    {
      if(disabled)
        return;

      if(mechanic.CheckActivationPossibility() != invokeOnBlocked)
      {
        if(actions != null)
          actions.Invoke();
      }   
    }

    public void Disable(bool _disable)
    {
      disabled = _disable;
    }
  }
}
