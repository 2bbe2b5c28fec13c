/*
 * Marks an object as an automatic resource generator. While it is enabled it is registered with
 * GenerateAutoSystem, which pushes the shared cycle progress into its progress bar. At the end of
 * each cycle the system calls Complete, which adds the "Give Resources" parameter to the resource
 * pool.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Common.Generic;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

public class GenerateAuto : ObjectMechanic
{
  bool isStarted;

  ProgressBarIndicator progressBarIndicator;
  ObjectResources giveResources;

  public override bool IsBusy => false;

  void Start()
  {
    // Unity's first OnEnable runs before Start, while isStarted is false, so registration is
    // triggered here; later enable and disable calls register and unregister the object.
    isStarted = true;
    OnEnable();

    progressBarIndicator = GetComponentInChildren<ProgressBarIndicator>(true);
    
    // The as-cast yields null when the parameter is missing or holds another type.
    giveResources = objectControl.Params["Give Resources"] as ObjectResources;
  }

  void OnEnable()
  {
    if (isStarted)
      GenerateAutoSystem.Register(this);
  }

  void OnDisable()
  {
    if (isStarted)
      GenerateAutoSystem.Unregister(this);
  }

  public void SetProgress(float progress)
  {
    if (progressBarIndicator != null)
      progressBarIndicator.ShowProgressBar(progress);
  }

  internal void Complete()
  {
    ResourceSystem.PutResources(giveResources);
  }
}
