/*
 * Routes object activations through a worker queue. ProcessActivation pauses the object's timeout
 * and recharge timers and queues a request in ActionQueue. The queued callback records the
 * arriving character and starts the mechanic. CompleteActivation or CancelActivation then resumes
 * the timers. Availability comes from ActionQueue.CheckPossibility against the worker list read
 * from the object's parameters, and that result drives KeepSelection and a selection refresh
 * message. The character field is filled only by the queued callback, so CompleteActivation
 * depends on that callback having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Json;
using ElveTro.Common.Generic;
using ElveTro.Common.Times;
using ElveTro.Common.Attributes;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ResourceSystem;

public class CharacterActivationProcessor : ActivateProcessor
{
  /// <summary>
  /// Starts true, so KeepSelection stays false until the first possibility check after OnStart3.
  /// </summary>
  bool isBlocked = true;

  List<string> workers;
  TooltipIndicator tooltipIndicator;
  ObjectControl objectControl;
  TickIndicator tickIndicator;

  Character character;
  /// <summary>
  /// Read from the "Give On Base" parameter in OnAwake and overwritten later by FreeOnBase; it
  /// decides how CompleteActivation hands work back to the character.
  /// </summary>
  bool freeOnBase;
  /// <summary>
  /// Guards OnEnable, so the possibility check only runs once OnStart3 has set it.
  /// </summary>
  bool started;
  
  public override bool KeepSelection
  {
    get
    {
      return !isBlocked;
    }
  }
  
  protected override void OnAwake()
  {
    objectControl = GetComponent<ObjectControl>();
    // The cast runs only when the parameter exists; otherwise freeOnBase keeps its default of
    // false.
    if (objectControl.Params["Give On Base"] != null)
      freeOnBase = (bool)objectControl.Params["Give On Base"];

    tooltipIndicator = GetComponentInChildren<TooltipIndicator>();
    tickIndicator = GetComponentInChildren<TickIndicator>();
    // The same list is passed to both the possibility check and each queued request, and
    // SetWorkers can replace it later.
    workers = (List<string>)objectControl.Params["Workers"];
  }

  public override void OnStart3()
  {
    started = true;
    // Unity calls OnEnable before this point, while started is still false, so it is invoked here
    // to run the first check.
    OnEnable();
  }

  void OnEnable()
  {
    if (started)
    {
      // CheckBlock returns true when the queue reports OK, so its negation means blocked.
      isBlocked = !CheckBlock(false);

      UpdateSelection();
    }
  }

  bool CheckBlock(bool showBlocked)
  {
    // With showBlocked true the queue is also asked to display the blocked state; only
    // ActionQueueResult.OK counts as success.
    return ActionQueue.CheckPossibility(GetComponentInParent<NeighborObject>(), workers, showBlocked) == ActionQueueResult.OK;
  }


  void OnCharacterTook(object objControlData)
  {
    var objControlTook = (ObjectControl)objControlData;
    // Ignores notifications meant for any other object.
    if (objectControl != objControlTook)
      return;

    foreach (var mechanic in objControlTook.Mechanics)
    {
      // Only enabled interactable mechanics move to WaitingUse; ConstructionDestroy,
      // RadialExchange and RadialUpgrade keep their own state.
      if (mechanic.enabled && mechanic is InteractableMechanic && !(mechanic is ConstructionDestroy) && !(mechanic is RadialExchange) && !(mechanic is RadialUpgrade))
        (mechanic as InteractableMechanic).State = InteractableMechanic.States.WaitingUse;
      
      // Runs once per mechanic, enabled or not, so the tick indicator is shown whenever the object
      // has at least one mechanic.
      tickIndicator?.Show(false);
    }
  }

  void OnStartUsing(Character character, InteractableMechanic mechanic)
  {
    // Stored for CompleteActivation, which hands the finished action back to this character.
    this.character = character;
    tickIndicator?.Hide();

    mechanic.OnStartUsing();
  }
  
  public void SetWorkers(List<string> workers)
  {
    this.workers = workers;
  }

  public override bool CheckActivationPosibility()
  {
    isBlocked = !CheckBlock(false);

    return !isBlocked;
  }

  public override bool PreProcessActivation(InteractableMechanic mechanic)
  {
    // On success any earlier tooltip is cleared, and the caller goes on to ProcessActivation.
    if (CheckBlock(true))
    {
      tooltipIndicator?.Hide();
      return true;
    }

    EM.Trigger(EventTypes.ErrorObjectClick);

    tooltipIndicator?.Hide();
    // Hiding first lets the no-path text replace whatever tooltip was showing.
    tooltipIndicator?.Show(Localization.Get("NO_PATH"));

    return false;
  }

  public override void ProcessActivation(InteractableMechanic mechanic)
  {
    tooltipIndicator?.Hide();
    // The tick indicator is told whether the mechanic allows cancelling.
    tickIndicator?.Show(mechanic.CanCancel);

    var timeoutUpgrade = objectControl.GetComponent<TimeoutUpgrade>();
    var timeoutRemove = objectControl.GetComponent<TimeoutRemove>();
    var maintainingState = objectControl.GetComponent<MaintainingState>();

    // The object's timers stay frozen while the request waits and runs, so it cannot time out or
    // recharge mid-task; CompleteActivation and CancelActivation undo this.
    if (timeoutUpgrade != null)
    { 
      timeoutUpgrade.beforeTimeoutAction?.Pause(true);
      timeoutUpgrade.timeoutAction?.Pause(true);
      timeoutUpgrade.timeoutSoundAction?.Pause(true);
    }
    if (timeoutRemove != null)
    { 
      timeoutRemove.timeoutAction?.Pause(true);
    }
    if (maintainingState != null)
    {
      maintainingState.rechargeAction?.Pause(true);
    }

    // The queue later calls activationAction with the chosen character, which leads into
    // OnStartUsing.
    ActionQueue.AddAction(new PoolItemData()
    {
      obj = objectControl,
      workers = workers,
      activationAction = character => OnStartUsing(character, mechanic),
    });
  }
  
  public override void CompleteActivation(InteractableMechanic mechanic)
  {
    tickIndicator?.Hide();

    var timeoutUpgrade = objectControl.GetComponent<TimeoutUpgrade>();
    var timeoutRemove = objectControl.GetComponent<TimeoutRemove>();
    var maintainingState = objectControl.GetComponent<MaintainingState>();

    if (timeoutUpgrade != null)
    { 
      timeoutUpgrade.beforeTimeoutAction?.Pause(false);
      timeoutUpgrade.timeoutAction?.Pause(false);
      timeoutUpgrade.timeoutSoundAction?.Pause(false);
    }
    if (timeoutRemove != null)
    { 
      timeoutRemove.timeoutAction?.Pause(false);
    }
    if (maintainingState != null)
    {
      maintainingState.rechargeAction?.Pause(false);
    }

    // With freeOnBase, the mechanic's completion is passed as a callback to CompleteAction;
    // otherwise it runs at once and the character gets no callback.
    if (freeOnBase)
    {
      character.CompleteAction(freeOnBase, mechanic.OnUsingProcessDone);
    }
    else
    {
      mechanic.OnUsingProcessDone();
      character.CompleteAction(freeOnBase, null);
    }
  }
  
  public override void CancelActivation(InteractableMechanic mechanic)
  {
    // Acts only when the request was still queued and got removed; otherwise nothing is resumed or
    // reset.
    if (ActionQueue.RemoveAction(objectControl))
    {
      tickIndicator?.Hide();

      var timeoutUpgrade = objectControl.GetComponent<TimeoutUpgrade>();
      var timeoutRemove = objectControl.GetComponent<TimeoutRemove>();
      var maintainingState = objectControl.GetComponent<MaintainingState>();

      if (timeoutUpgrade != null)
      { 
        timeoutUpgrade.beforeTimeoutAction?.Pause(false);
        timeoutUpgrade.timeoutAction?.Pause(false);
        timeoutUpgrade.timeoutSoundAction?.Pause(false);
      }
      if (timeoutRemove != null)
      { 
        timeoutRemove.timeoutAction?.Pause(false);
      }
      if (maintainingState != null)
      {
        maintainingState.rechargeAction?.Pause(false);
        // On cancel a maintaining state is also reset to Normal, which CompleteActivation does not
        // do.
        maintainingState.State = InteractableMechanic.States.Normal;
      }

      mechanic.OnActionCanceled();
    }
  }
  
  void OnUnblocked()
  {
    // Re-runs the possibility check and the selection refresh.
    OnEnable();
  }

  void UpdateSelection()
  {
    // Sends to every component on this GameObject; DontRequireReceiver avoids an error when none
    // of them handles the message.
    gameObject.SendMessage("OnUpdateSelection", SendMessageOptions.DontRequireReceiver);
  }

  public void FreeOnBase(bool freeOnBase)
  {
    this.freeOnBase = freeOnBase;
  }
}
