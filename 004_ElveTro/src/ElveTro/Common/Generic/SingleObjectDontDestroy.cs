/*
 * Persistent singleton base: the first instance to wake becomes the static instance, survives
 * scene loads and runs OnInit, while any later duplicate destroys its whole GameObject. Reading
 * instance in play mode when none exists creates a GameObject named after T and adds the
 * component.
 */
using UnityEngine;

namespace ElveTro.Common.Generic
{
  public class SingleObjectDontDestroy<T> : MonoBehaviour where T : SingleObjectDontDestroy<T>
  {
    static T _instance;
    protected static T instance
    {
      get
      {
        // Outside play mode the getter returns whatever is stored, possibly null, and creates
        // nothing.
        if(Application.isPlaying && _instance == null)
        {
          // AddComponent runs Awake right away, which registers the instance and calls OnInit
          // before this assignment.
          _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
        }
        return _instance;
      }
    }    

    void Awake()
    {
      if(_instance != null && _instance != this as T)
      {
        Destroy(gameObject);
        return;
      }

      _instance = this as T;
      DontDestroyOnLoad(gameObject);
      OnInit();
    }

    protected virtual void OnInit() { }
  }
}
