/*
 * Per-scene singleton base: each Awake overwrites the static instance with itself, then runs
 * OnInit and OnAwake in that order; OnDestroy clears the instance unconditionally.
 */
using UnityEngine;

namespace ElveTro.Common.Generic
{
  public class SingleObjectInScene<T> : MonoBehaviour where T : SingleObjectInScene<T>
  {
    static T _instance;

    protected static T instance
    {
      get
      {
        return _instance;
      }
    }

    void Awake()
    {
      _instance = this as T;
      OnInit();
      OnAwake();
    }

    protected virtual void OnAwake() { }
    protected virtual void OnInit() { }

    void OnDestroy()
    {
      _instance = default(T);
    }
  }
}
