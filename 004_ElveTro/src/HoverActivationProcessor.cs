/*
 * Activates mechanics immediately, with no checks, queue or worker. Every possibility check
 * passes, processing starts the mechanic at once, completion finishes it, and cancel does nothing.
 * KeepSelection is always false.
 */
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Common.Attributes;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Common.Times;

using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

public class HoverActivationProcessor : ActivateProcessor
{
  public override bool KeepSelection => false;
  
  /// <summary>
  /// A no-op, because nothing is ever queued that could be withdrawn.
  /// </summary>
  public override void CancelActivation(InteractableMechanic mechanic)
  {
  }

  public override bool CheckActivationPosibility()
  {
    return true;
  }

  public override void CompleteActivation(InteractableMechanic mechanic)
  {
    mechanic.OnUsingProcessDone();
  }

  public override bool PreProcessActivation(InteractableMechanic mechanic)
  {
    return true;
  }

  public override void ProcessActivation(InteractableMechanic mechanic)
  {
    mechanic.OnStartUsing();
  }
}
