/*
 * Passes activation straight through to the mechanic. Checks always succeed, processing starts use
 * at once, completion ends it, and cancel is a no-op, so no queue or character is involved.
 */
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Common.Generic;

using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

public class PlayerActivationProcessor : ActivateProcessor
{
  public override bool KeepSelection => false;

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
