/*
 * An interactable mechanic that trades resources through a radial menu. Choosing the menu item
 * takes the "Take Resources" amount and queues the object through its activation processor. Once
 * use starts, a timed action fills the progress bar, and when use is done the "Give Resources"
 * amount is added. A cancel refunds the taken amount. Settings come from ObjectSettings under the
 * object's "Special Id" parameter, and the using time is scaled by UsingTimeMultiplier.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Common.Generic;
using ElveTro.Common.Attributes;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.UI;

public class RadialExchange : InteractableMechanic, IUsingTimeMultiplier
{
  [ReadOnlyInInspector, SerializeField] private float usingTimeMultiplier = 1;
  public float UsingTimeMultiplier
  { 
    // Debug super-speed mode forces the multiplier to 0, which makes use instant.
    get => usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1); 
    set
    {
      usingTimeMultiplier = value;

      // Retimes a use already in progress; for example, usingTime 4 with value 0.5 gives 2
      // seconds.
      if (usingAction != null)
        usingAction.SetTime(usingTime * UsingTimeMultiplier);
    }
  }

  float usingTime;
  ObjectResources takeResources;
  ObjectResources giveResources;
  
  RadialMenuControl radialMenu;

  /// <summary>
  /// Read from the object's parameters only when the menu item is chosen, then passed to a
  /// CharacterActivationProcessor.
  /// </summary>
  bool freeOnBase;

  TimeActionAlterable usingAction;
  ProgressBarIndicator progressBar;

  PlayUsingEffect usingEffect = null;
  
  /// <summary>
  /// Selection is refused while the radial menu is open.
  /// </summary>
  public override bool CanSelect      => !radialMenu.IsEnabled;
  public override bool CanUse         => ResourceSystem.CheckResources(takeResources);
  /// <summary>
  /// Selection is refreshed on resource changes only when the exchange has a cost.
  /// </summary>
  protected override bool UpdateSelectionByResources => takeResources != null;

  protected override void OnAwake()
  {
    progressBar = GetComponentInChildren<ProgressBarIndicator>();
    
    radialMenu = GetComponentInChildren<RadialMenuControl>(true);
    radialMenu.onClosed += () => { TooltipInfo.Deactivate(gameObject); };

    // Resource changes refresh the menu, so the item's interactable state follows the current
    // stock.
    EM.StartListening(ResourceEventTypes.Update, data => 
    {
      radialMenu?.UpdateData();
    });

    usingEffect = GetComponentInChildren<PlayUsingEffect>();

    var objectSettings = SGContainer.Get<ObjectSettings>();
    string settingsId = objectControl.Params["Special Id"] as string;
    var settings = objectSettings.Get(settingsId);

    takeResources = settings["Take Resources"] as ObjectResources;
    giveResources = settings["Give Resources"] as ObjectResources;

    // The float cast works because ObjectData narrows stored doubles; without this setting
    // usingTime stays 0.
    if (settings["Using Time"] != null)
      usingTime = (float)settings["Using Time"];

    var menuItem = new RadialMenuItemData
                   {
                     iconName = "boost",
                     checkInteractable = () => ResourceSystem.CheckResources(takeResources),
                     onEnter = interactable =>
                               {
                                 tooltipIndicator?.Show(Localization.Get(settingsId),
                                    gameObject,
                                    takeResources,
                                    giveResources,
                                    false);
                               },
                     onDown = (interactable) =>
                              {
                                if (interactable)
                                {
                                  // A refused activation shows its own feedback and leaves
                                  // resources untouched.
                                  if (activateProcessor.PreProcessActivation(this))
                                  {
                                    activateProcessor.ProcessActivation(this);
                                    tooltipIndicator?.Hide();
                                    HideSelection();
                                    // WaitingQueue lets a later click cancel, and resources are
                                    // taken only after the request has been queued.
                                    State = States.WaitingQueue;
                                    
                                    ResourceSystem.GetResources(takeResources);

                                    if (activateProcessor is CharacterActivationProcessor characterProcessor)
                                    {
                                      // Re-read on each choice; if the parameter is missing, the
                                      // previously stored value is passed on.
                                      if (objectControl.Params["Give On Base"] != null)
                                        freeOnBase = (bool)objectControl.Params["Give On Base"];

                                      characterProcessor.FreeOnBase(freeOnBase);
                                    }
                                  }
                                }
                                else
                                {
                                  // When the item is not affordable, the tooltip shows the cost in
                                  // both resource slots and passes true as the last argument,
                                  // where the enter tooltip passes false.
                                  tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), 
                                    gameObject,
                                    takeResources,
                                    takeResources,
                                    true);
                                }
                              },
                     onExit = () => { TooltipInfo.Deactivate(gameObject); }
                   };

    radialMenu.Init(menuItem);
  }

  protected override void OnMouseDown()
  {
    // A click on a queued, cancelable exchange cancels it instead of reopening the menu.
    if (State == States.WaitingQueue && CanCancel)
    {
      CancelActionActivate();
      return;
    }

    // A busy object ignores the click.
    if (objectControl.IsBusy)
      return;

    radialMenu.Show();
    HideSelection();
  }
  
  public override void OnUsingProcessDone()
  {
    ResourceSystem.PutResources(giveResources);
  }
  
  public override void OnStartUsing()
  {
    base.OnStartUsing();

    // The effect and the timer use the same scaled time, so the particles last as long as the
    // progress bar.
    usingEffect?.Play(usingTime * UsingTimeMultiplier);

    usingAction = TimeManager.PutTimeActionAlterable(usingTime * UsingTimeMultiplier, p => 
                                                     {
                                                        progressBar?.ShowProgressBar(p);
                                                     }, OnEndUsing);
  }

  protected override void OnEndUsing()
  {
    base.OnEndUsing();

    progressBar?.HideProgressBar();
  }

  public override void OnActionCanceled()
  {
    base.OnActionCanceled();
    
    // The refund matches the GetResources call made when the item was chosen.
    ResourceSystem.PutResources(takeResources);
  }
}
