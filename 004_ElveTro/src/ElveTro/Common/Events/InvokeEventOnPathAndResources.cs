/*
 * Invokes the inspector actions each time EM raises ObjectChosen, provided this component is not
 * disabled and the SelectionIndicator on linkedObject has _enabled set. Invoke is public, so a
 * direct call goes through the same checks.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.Indicators;

namespace ElveTro.Common.Events
{
  public class InvokeEventOnPathAndResources : MonoBehaviour
  {
    [SerializeField] UnityEvent actions;
    [SerializeField] GameObject linkedObject;

    [SerializeField] public bool disabled;

    SelectionIndicator indicator;
   
    public void Awake()
    {
      // Fetched once; linkedObject must carry a SelectionIndicator at Awake.
      indicator = linkedObject.GetComponent<SelectionIndicator>();
      EM.StartListening(EventTypes.ObjectChosen, Invoke);
    }

    public void Invoke()
    {
      if(disabled)
        return;

      if(indicator._enabled)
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
