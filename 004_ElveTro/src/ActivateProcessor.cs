/*
 * Abstract ObjectBehaviour whose subclasses check, pre-process, process, complete or cancel the
 * activation of an InteractableMechanic, and report through KeepSelection whether the selection
 * stays.
 */
using UnityEngine;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;

public abstract class ActivateProcessor : ObjectBehaviour
{
    public abstract bool KeepSelection { get; }

    public abstract bool CheckActivationPosibility();
    public abstract bool PreProcessActivation(InteractableMechanic mechanic);

    public abstract void ProcessActivation(InteractableMechanic mechanic);
    public abstract void CompleteActivation(InteractableMechanic mechanic);
    public abstract void CancelActivation(InteractableMechanic mechanic);
}
