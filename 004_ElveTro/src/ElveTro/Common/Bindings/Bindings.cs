/*
 * Scene singleton that finds, by reflection, every concrete Binding subclass in the assembly that
 * defines Binding. On Awake it adds each one as a component on its own GameObject and calls Bind
 * at once for every binding that is not a LevelBinding. LevelBinding instances are kept in a list,
 * bound when a scene whose name equals their LevelKey loads, and all unbound on every scene
 * unload, whichever scene left. LevelBinding.Destroy calls RemoveLevelBuinding to drop itself from
 * that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ElveTro.Common.Attributes;
using ElveTro.Common.Generic;
using ElveTro.Common.Helpers;
using ElveTro.Gameplay;

namespace ElveTro.Common.Bindings
{
  public class Bindings : SingleObjectInScene<Bindings>
  {
    List<LevelBinding> levelBindings;

    protected override void OnAwake()
    {
      // Subscribed before the components are added, so a scene that loads after this Awake reaches
      // the level bindings.
      SceneManager.sceneLoaded += OnSceneLoaded;
      SceneManager.sceneUnloaded += OnSceneUnloaded;

      IEnumerable<Type> childs = InterfaceHelper.GetChildTypes<Binding>();

      levelBindings = new List<LevelBinding>();
      foreach(Type item in childs)
      {
        Binding b = gameObject.AddComponent(item) as Binding;
        // Level bindings wait for their scene; the others bind in the order reflection returns
        // their types.
        if(b is LevelBinding)
          levelBindings.Add(b as LevelBinding);
        else
          b.Bind();
      }
      UnityEngine.Debug.Log("Binding complete!");
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
      foreach(var item in levelBindings)
      {
        if(item.LevelKey == arg0.name)
        {
          item.Bind();
        }       
      }
      UnityEngine.Debug.Log("Level Binding complete!");
    }

    private void OnSceneUnloaded(Scene arg0)
    {
      if(levelBindings != null)
      {
        foreach(var item in levelBindings)
        {
          // Unity's overloaded null check also skips components that were destroyed without going
          // through LevelBinding.Destroy.
          if(item != null)
            item.Unbind();
        }
        UnityEngine.Debug.Log("Level Unbinding complete!");
      }
    }

    public void RemoveLevelBuinding(LevelBinding buinding)
    {
      levelBindings.Remove(buinding);
    }
  }
}
