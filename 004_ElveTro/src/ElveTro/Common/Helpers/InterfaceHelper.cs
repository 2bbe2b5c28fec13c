/*
 * Reflection and scene-search helpers. FindObjects and FindObject walk the root objects of every
 * loaded scene, including inactive children, and collect components assignable to T, which may be
 * an interface. GetChildTypes and GetChildTypesByInterface scan only the assembly that defines T
 * for concrete classes that derive from it or implement it. They yield lazily, so the scan runs
 * when the result is enumerated, once per enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElveTro.Common.Helpers
{
  public static class InterfaceHelper
  {
    /// <summary>
    /// Найти все объекты по интерфейсу на сцене
    /// </summary>
    public static IList<T> FindObjects<T>() where T : class
    {
      List<T> list = new List<T>();
      for(int i = 0; i < SceneManager.sceneCount; i++)
      {
        Scene scene = SceneManager.GetSceneAt(i);
        foreach(var item in scene.GetRootGameObjects())
        {
          // The true argument also includes components on inactive objects; results are grouped by
          // scene, then by root object.
          T[] comps = item.GetComponentsInChildren<T>(true);
          if(comps != null)
            list.AddRange(comps);
        }
      }
      return list;
    }

    /// <summary>
    /// Найти первый объект по интерфейсу на сцене
    /// </summary>
    public static T FindObject<T>() where T : class
    {
      for(int i = 0; i < SceneManager.sceneCount; i++)
      {
        Scene scene = SceneManager.GetSceneAt(i);
        foreach(var item in scene.GetRootGameObjects())
        {
          // Returns the first match in that scene-then-root order, or null when no loaded scene
          // has one.
          T comp = item.GetComponentInChildren<T>(true);
          if(comp != null)
            return comp;
        }
      }
      return default;
    }

    /// <summary>
    /// Все наследники данного класса
    /// </summary>
    public static IEnumerable<Type> GetChildTypes<T>() where T : class
    {
      // IsSubclassOf excludes T itself and follows class inheritance only; types declared in other
      // assemblies are never found.
      foreach(Type item in Assembly.GetAssembly(typeof(T)).GetTypes()
        .Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
      {
        yield return item;
      }
    }

    /// <summary>
    /// Все наследники данного интерфейса
    /// </summary>
    public static IEnumerable<Type> GetChildTypesByInterface<T>()
    {
      // IsAssignableFrom matches classes that implement the interface directly or through a base
      // class; if T is a concrete class, T itself also qualifies.
      foreach(Type item in Assembly.GetAssembly(typeof(T)).GetTypes()
          .Where(myType => myType.IsClass && !myType.IsAbstract && typeof(T).IsAssignableFrom(myType)))
      {
        yield return item;
      }
    }
  }
}
