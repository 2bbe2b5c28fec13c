/*
 * Drives every registered GenerateAuto from one repeating timer. Each cycle reports progress to
 * all of them, and when it ends it completes them and schedules the next cycle. Cycle length is
 * rechargeTime times rechargeTimeMultiplier. The static RechargeTimeMultiplier toggles one
 * multiplier on or off and retimes the running cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Common.Generic;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;

public class GenerateAutoSystem : SingleObjectInScene<GenerateAutoSystem>
{
   
  [SerializeField] float rechargeTime = 3;
  [ReadOnlyInInspector, SerializeField] private float rechargeTimeMultiplier = 1;
  TimeActionAlterable rechargeAction;

  List<GenerateAuto> generateMechanics = new List<GenerateAuto>();
  bool multiplierApplied = false;

  /// <summary>
  /// The applied flag allows a multiplier to be applied only once and removed only after it was
  /// applied, and removal must pass the same value. For example, rechargeTime 3 with multiplier 0.5
  /// gives 1.5-second cycles, and removing 0.5 restores 3.
  /// </summary>
  public static void RechargeTimeMultiplier(float multiplier, bool apply)
  {
    if (instance == null)
      return;

    if (apply) 
    {
      if(!instance.multiplierApplied) 
      { 
        instance._RechargeTimeMultiplier *= multiplier;       
        instance.multiplierApplied = true;
      }
    }
    else 
    {
      if(instance.multiplierApplied) 
      {         
        instance._RechargeTimeMultiplier /= multiplier;
        instance.multiplierApplied = false;
      }
    }     
  }


  public float _RechargeTimeMultiplier
  {
    get => rechargeTimeMultiplier;
    set
    {
      rechargeTimeMultiplier = value;

      // Retimes the cycle in progress; before Start there is no action yet, and the new value is
      // used when the first cycle is created.
      if (rechargeAction != null)
        rechargeAction.SetTime(rechargeTime * rechargeTimeMultiplier);
    }
  }
  
  public static void Register(GenerateAuto generateMechanic)
  {
    if (instance == null)
      return;

    if(!instance.generateMechanics.Contains(generateMechanic))
      instance.generateMechanics.Add(generateMechanic);
  }

  public static void Unregister(GenerateAuto generateMechanic)
  {
    if (instance == null)
      return;

    if (instance.generateMechanics.Contains(generateMechanic))
      instance.generateMechanics.Remove(generateMechanic);
  }

  void Start()
  {    
    rechargeAction =
    TimeManager.PutTimeActionAlterable(rechargeTime * rechargeTimeMultiplier, p =>
    {
      // ToArray takes a snapshot, so Register or Unregister during a callback cannot disturb the
      // loop.
      foreach (var i in generateMechanics.ToArray())
        i.SetProgress(p);
    }, () => 
    {
      foreach (var i in generateMechanics.ToArray())
        i.Complete();
      
      // Calling Start again creates a fresh timed action, which is what makes the cycle repeat.
      Start();
    });
  }
}
