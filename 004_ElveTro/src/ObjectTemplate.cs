/*
 * Forwards Unity's mouse enter, down and exit callbacks to C# events, and caches the object's
 * world position on first read.
 */
using System;
using UnityEngine;

public class ObjectTemplate : MonoBehaviour
{
  public event Action
    onMouseEnter,
    onMouseDown,
    onMouseExit;
  
  Vector3 position;

  public Vector3 Position
  {
    get
    {
      // A zero vector counts as not cached, so an object at the origin re-reads its transform on
      // every call.
      if (position == Vector3.zero)
        position = transform.position;

      return position;
    }
  }

  public void OnMouseEnter()
  {
    onMouseEnter?.Invoke();
  }

  public void OnMouseDown()
  {
    onMouseDown?.Invoke();
  }

  public void OnMouseExit()
  {
    onMouseExit?.Invoke();
  }
}
