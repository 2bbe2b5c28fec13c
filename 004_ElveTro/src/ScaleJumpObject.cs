/*
 * Plays a short bounce when the ObjectTemplate on the same GameObject is clicked or when OnBlocked
 * is called directly. The object rises by yDistance and scales by scaleMultiplier, then eases
 * back. A click only bounces when a parent ObjectControl has any mechanics, or when
 * showIfNoMechanics is set.
 */
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Common.Times;
using ElveTro.Gameplay.ObjectSystem;

public class ScaleJumpObject : MonoBehaviour
{
  [SerializeField] float scaleMultiplier = 1.5f;
  [SerializeField] float yDistance;

  [SerializeField] bool showIfNoMechanics;

  Vector3 startLocalScale;
  Vector3 startLocalPosition;
  Vector3 targetLocalScale;
  Vector3 targetLocalPosition;

  Transform tr;
  
  float delay = 0.2f;
  bool setup;

  Vector3 cacheVector;

  void Awake()
  {
    tr = transform;

    var template = GetComponent<ObjectTemplate>();

    if (template != null)
      template.onMouseDown += OnTemplateClick;
  }

  void OnTemplateClick()
  {
    var objectControl = GetComponentInParent<ObjectControl>();
    if (objectControl != null)
    {
      // With a parent ObjectControl, mechanics always trigger the bounce and their absence needs
      // showIfNoMechanics; without one, only the flag decides.
      if (objectControl.Mechanics.Length > 0)
      {
        OnBlocked();
        return;
      }
      else
      if (showIfNoMechanics)
      {
        OnBlocked();
        return;
      }
    }
    else
    if (showIfNoMechanics)
    {
      OnBlocked();
    }
  }

  public void OnBlocked()
  {
    // The rest pose is captured once, on the first call, and every bounce returns to it.
    if(!setup)
    {
      setup = true;

      startLocalPosition = tr.localPosition;
      startLocalScale = tr.localScale;

      targetLocalPosition = new Vector3(startLocalPosition.x, startLocalPosition.y + yDistance, startLocalPosition.z);
      targetLocalScale = startLocalScale * scaleMultiplier;
    }

    // Each half takes delay * 0.5, so the object spends 0.1 seconds going up and 0.1 seconds
    // coming back.
    TimeManager.PutTimeAction(delay * 0.5f, p =>
    {
      // Vector2.Lerp drops z, which is then restored to the start value, so only x and y animate;
      // scale (1,1,1) with multiplier 1.5 peaks at (1.5,1.5,1).
      cacheVector = Vector2.Lerp(startLocalPosition, targetLocalPosition, p);
      cacheVector.z = startLocalPosition.z;
      tr.localPosition = cacheVector;

      cacheVector = Vector2.Lerp(startLocalScale, targetLocalScale, p);
      cacheVector.z = startLocalScale.z;
      tr.localScale = cacheVector;
    }, () =>
    {
      TimeManager.PutTimeAction(delay * 0.5f, p =>
      {
        cacheVector = Vector2.Lerp(targetLocalPosition, startLocalPosition, p);
        cacheVector.z = startLocalPosition.z;
        tr.localPosition = cacheVector;

        cacheVector = Vector2.Lerp(targetLocalScale, startLocalScale, p);
        cacheVector.z = startLocalScale.z;
        tr.localScale = cacheVector;
      }, () =>
      {
        // Snaps exactly to the rest pose after the last interpolation step.
        tr.localPosition = startLocalPosition;
        tr.localScale = startLocalScale;
      });
    });
  }
}
