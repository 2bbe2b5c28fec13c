/*
 * Base class for clickable field objects. It attaches to the template's mouse events, decides
 * whether a click (or, with a HoverActivationProcessor, entering the object) may queue an action,
 * and tracks that action through States: Normal, WaitingQueue, then Use, and back to Normal. A
 * click passes PreProcessActivation and CanUse on the sibling ActivateProcessor, ProcessActivation
 * queues it, and OnStartUsing, OnUsingProcessDone and OnEndUsing cover the use itself. OnEndUsing
 * reports completion through CompleteActivation. The selection highlight appears after a 0.05 s
 * delay and can persist after the mouse leaves when the processor keeps selection. Subclasses
 * adjust behaviour through the virtual Can* properties and On* hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYROVIO.Common;
using SYROVIO.Container;
using ElveTro.Audio;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using ElveTro.Gameplay.Indicators;
using ElveTro.UI;
using UnityEngine;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    /// <summary>
    /// Общие механики объектов на игровом поле
    /// </summary>
    public abstract class InteractableMechanic : ObjectMechanic
    {
        /// <summary>
        /// Unity calls OnEnable before Start. This flag makes that first call a no-op, and Start
        /// then calls OnEnable itself once Awake has run.
        /// </summary>
        private bool isStarted = false;
        
        /// <summary>
        /// When true, CanKeepSelection returns true without reading the profile.
        /// </summary>
        public static bool AlwaysKeepSelection = true;

        /// <summary>
        /// The new modifier hides a States member inherited from ObjectMechanic.
        /// </summary>
        public new enum States
        {
            Normal = 0,
            WaitingQueue = 1,
            WaitingUse = 2,
            Use = 3
        }

        private bool isSelected;

        public States state;
        protected ActivateProcessor activateProcessor;
        protected TooltipIndicator tooltipIndicator;
        private SelectionIndicator selectionIndicator;
        public override bool IsBusy
        {
            get
            {
                // Busy while an action is queued, waiting or in use.
                return state != States.Normal;
            }
        }
        public virtual bool CanTook
        {
            get { return true; }
        }
        public virtual bool CanSelect
        {
            get { return true;}
        }
        public virtual bool CanShowSelection
        {
            get { return true;}
        }
        public virtual bool CanUse
        {
            get { return true;}
        }
        public virtual bool CanCancel
        {
            get { return true;}
        }
        
        public virtual bool CanActivation
        {
            get { return true;}
        }

        protected virtual bool UpdateSelectionByResources { get { return false; } }
        
        protected bool IsSelected => isSelected;

        private List<string> workers;
        private UnityEngine.Events.UnityAction<object> onResourcesUpdate;
        public States State
        {
            get
            {
                return state;
            }
            set{
                state = value;
            }
        }
        
        public event Action onActionApproved;
        public event Action onStartUsing;
        public event Action onEndUsing;

        /// <summary>
        /// Cached only on the AlwaysKeepSelection path. Otherwise the profile is read on every
        /// call, and selection is kept unless the level complexity is Hard.
        /// </summary>
        private static bool? canKeepSelection;
        private bool CanKeepSelection()
        {
            if (!canKeepSelection.HasValue)
            {
                if (AlwaysKeepSelection)
                {
                    canKeepSelection = true;
                }
                else
                {
                    return ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity != LevelComplexity.Hard;
                }
            }

            return canKeepSelection.Value;
        }
        
        private void OnEnable()
        {
            if (!isStarted)
            {
                return;
            }
            if(template == null)
            {
                Debug.LogError("У объекта " + name + " не инициализирован шаблон!");
                return;
            }
            
            // Removing before adding keeps exactly one handler of each kind, however many times
            // OnEnable runs.
            template.onMouseEnter -= OnMouseEnter;
            template.onMouseDown -= OnMouseDown;
            template.onMouseExit -= OnMouseExit;
            template.onMouseEnter += OnMouseEnter;
            template.onMouseDown += OnMouseDown;
            template.onMouseExit += OnMouseExit;
            
            if (UpdateSelectionByResources)
            {
                // Removed again in OnDisable; a re-enabled object first catches up on the changes
                // it missed.
                if (onResourcesUpdate != null)
                    OnUpdateSelection();
                // The lambda is stored so that OnDisable can stop listening with the same delegate
                // instance.
                EM.StartListening(ResourceSystem.ResourceEventTypes.Update, onResourcesUpdate = (data) =>
                    {
                        OnUpdateSelection();
                    }
                );
            }

            OnAfterEnable();
        }

        protected void OnDisable()
        {
            if (template == null)
            {
                return;
            }

            template.onMouseEnter -= OnMouseEnter;
            template.onMouseDown -= OnMouseDown;
            template.onMouseExit -= OnMouseExit;
            if (onResourcesUpdate != null)
            {
                EM.StopListening(ResourceSystem.ResourceEventTypes.Update, onResourcesUpdate);
            }
            OnAfterDisable();
        }

        private void Awake()
        {
            selectionIndicator = GetComponentInChildren<SelectionIndicator>();
            tooltipIndicator = GetComponentInChildren<TooltipIndicator>();
            activateProcessor = GetComponent<ActivateProcessor>();
            // Null when the "Workers" param is not a List<string>; OnCursorDraw then uses the
            // default cursor.
            workers = objectControl.Params["Workers"] as List<string>;
            // ConstructionDestroy is the only mechanic allowed to have no ActivateProcessor; any
            // other mechanic throws here.
            if(activateProcessor == null && !(this is ConstructionDestroy))
            {
                throw new System.ApplicationException("Объекту " + name + " не назначен обработчик активации!");
            }

            OnAwake();
        }

        private void Start()
        {
            isStarted = true;
            // Order matters: subscriptions are made first, then the subclass start hook runs, then
            // the initial highlight is applied.
            OnEnable();
            OnStart();
            OnUpdateSelection();
        }

        protected virtual void OnAwake() { }

        protected virtual void OnStart() { }

        protected virtual void OnAfterEnable() { }
        
        protected virtual void OnAfterDisable() { }

        protected virtual void OnMouseEnter()
        {
            if (activateProcessor?.GetType() == typeof(HoverActivationProcessor))
            {
                // With hover activation, entering the object while its action is queued cancels
                // it, just as a click would.
                if (State == States.WaitingQueue && CanCancel)
                {
                    CancelActionActivate();
                }else if (!CanSelect)
                {
                    
                }else if (objectControl.IsBusy)
                {
                    return;
                }
                else
                {
                    tooltipIndicator?.Hide();
                    
                    // PreProcessActivation is checked before CanUse; if it fails, nothing happens.
                    // If CanUse fails, an error event is raised and OnActionUnapproved runs.
                    if (activateProcessor.PreProcessActivation(this))
                    {
                        if (CanUse)
                        {
                            activateProcessor.ProcessActivation(this);
                            tooltipIndicator?.Hide();
                            // Setting WaitingQueue before the hooks means IsBusy is already true
                            // inside them, and HideSelection below takes its busy path.
                            State = States.WaitingQueue;
                            OnActionApproved();
                            onActionApproved?.Invoke();
                            OnActionApprovedSound();
                            HideSelection();
                        }
                        else
                        {
                            EM.Trigger(EventTypes.ErrorObjectClick);
                            OnActionUnapproved();
                        }

                    }
                }
            }
            else
            {
                if (objectControl.IsBusy)
                {
                    return;
                }
                // The tooltip and cursor are shown even when CanSelect is false; only the
                // highlight depends on it.
                OnSelectionApproved();
                OnCursorDraw();
                
                if (!CanSelect)
                {
                    return;
                }
                
                isSelected = true;
                OnUpdateSelection();
            }
        }

        protected virtual void OnMouseDown()
        {
            // A click on a queued action cancels it, and an unselectable object ignores the click.
            // Otherwise the flow is the same as the hover-activation branch of OnMouseEnter.
            if (State == States.WaitingQueue && CanCancel)
            {
                CancelActionActivate();
            }else if (!CanSelect)
            {
                
            }else if (objectControl.IsBusy)
            {
                return;
            }
            else
            {
                tooltipIndicator?.Hide();
                if(activateProcessor.PreProcessActivation(this))
                {
                    if (CanUse)
                    {
                        activateProcessor.ProcessActivation(this);
                        tooltipIndicator?.Hide();
                        State = States.WaitingQueue;
                        OnActionApproved();
                        onActionApproved?.Invoke();
                        OnActionApprovedSound();
                        HideSelection();
                    }
                    else
                    {
                        EM.Trigger(EventTypes.ErrorObjectClick);
                        OnActionUnapproved();
                    }

                }
            }
        }

        protected virtual void OnMouseExit()
        {
            // Clears the tooltip, highlight, cursor and hover flag. The highlight may remain if
            // selection is kept (see HideSelection).
            tooltipIndicator?.Hide();
            HideSelection();
            CursorManager.SetCursor("");
            isSelected = false;
            Tooltip<TooltipText>.ForceDeactivate();
        }

        protected virtual void OnCursorDraw()
        {
            if (workers != null)
            {
                // A single worker selects the cursor named by that worker's id. Several workers,
                // or none, use the default cursor "".
                if (workers.Count == 1)
                {
                    CursorManager.SetCursor(workers.FirstOrDefault());
                }
                else
                {
                    CursorManager.SetCursor("");
                }

            }
            else
            {
                CursorManager.SetCursor("");
            }
        }
    
        /// <summary>
        /// Вызывается при корректном наведении без выполнения действия
        /// </summary>
        protected virtual void OnSelectionApproved()
        {

        }
        
        /// <summary>
        /// Вызов звука выполненного действия
        /// </summary>
        protected virtual void OnActionApprovedSound()
        {
            var resourceType = this.objectControl.GetResourceType();
            EM.Trigger(EventTypes.OnActionApprovedSound, objectControl.objectId);
        }
    
        /// <summary>
        /// Вызывается при корректном наведении с выполнением действия
        /// </summary>
        protected virtual void OnActionApproved()
        {

        }
        
        /// <summary>
        /// Вызывается при некорректном наведении
        /// </summary>
        protected virtual void OnActionUnapproved()
        {

        }

        /// <summary>
        /// Вызывается при подтверждении действия, но отмене до выполнения.
        /// </summary>
        public virtual void OnActionCanceled()
        {
            HideSelection();
            tooltipIndicator?.Hide();
            State = States.Normal;
        }

        /// <summary>
        /// Вызывается при старте процесса активации после какого-либо обработчика.
        /// </summary>
        public virtual void OnStartUsing()
        {
            State = States.Use;
            onStartUsing?.Invoke();
            if (objectControl.gameObject.GetComponent<AudioMainObject>() != null)
            {
                EM.Trigger(EventTypes.OnStartUsingSoundMainObject);
            }else
            {
                EM.Trigger(EventTypes.OnStartUsingSound, objectControl.ObjectId);
            }
            EM.Trigger(InteractableMechanicEventTypes.StartUsing, objectControl);
        }
        
        /// <summary>
        /// Вызывается по завершению активации, после обработки выбранными обработчиками.
        /// </summary>
        protected virtual void OnEndUsing()
        {
            // The processor is told first, then State returns to Normal, so the end-of-use
            // listeners see an idle object.
            activateProcessor.CompleteActivation(this);
            State = States.Normal;
            // Event-listener failures are logged and swallowed so that StopSound below
            // still fires.
            try
            {
                EM.Trigger(InteractableMechanicEventTypes.EndUsing, objectControl);
                onEndUsing?.Invoke();
                // Objects whose ObjectId contains "magic_tower" need a MagicInvoker on the same
                // object. Any exception here is caught and logged below.
                if (objectControl.ObjectId.Contains("magic_tower"))
                {
                    var magicId = GetComponent<MagicSystem.MagicInvoker>().magicId;
                    EM.Trigger(EventTypes.OnEndUsingSoundMagic, magicId);
                }
                else
                {
                    EM.Trigger(EventTypes.OnEndUsingSound, objectControl.ObjectId);
                }
            }
            catch(Exception e)
            {
                Debug.LogError("Ошибка при использовании End Using на объекте " + objectControl.name + "! " + e.Message);
            }
            EM.Trigger(EventTypes.StopSound, objectControl);
        }

        /// <summary>
        /// Вызывается, когда завершается эффект активации, при этом все выбранные обработчики выполняются за раз.
        /// </summary>
        public virtual void OnUsingProcessDone()
        {
            
        }

        /// <summary>
        /// The processor undoes the queued action, and the highlight is then refreshed for the
        /// object's new state.
        /// </summary>
        public void CancelActionActivate()
        {
            activateProcessor.CancelActivation(this);
            OnUpdateSelection();
        }

        /// <summary>
        /// True when there is no processor; otherwise the processor decides.
        /// </summary>
        public bool CheckActivationPossibility()
        {
            bool canActivationWithProcessor = true;
            if(activateProcessor != null)
            {
                canActivationWithProcessor = activateProcessor.CheckActivationPosibility();
            }
            
            return canActivationWithProcessor;
        }

        public void OnUpdateSelection()
        {
            // A busy object, or one that cannot show selection, keeps its current highlight.
            if (IsBusy|| !CanShowSelection)
            {
                return;
            }
            
            // The highlight is shown while hovered or, without hover, when activation is possible
            // and both the level and the processor keep selection.
            if (IsSelected || (CanActivation && CanKeepSelection() && activateProcessor != null && activateProcessor.KeepSelection))
            {
                bool canActivationWithProcessor = true;
                if(activateProcessor != null)
                {
                    canActivationWithProcessor = activateProcessor.CheckActivationPosibility();
                }

                // CanUse is evaluated when the delayed action fires, but the processor check is
                // captured now. The indicator gets true only when both pass.
                TimeManager.PutTimeAction(.05f, () =>
                {
                    selectionIndicator?.ShowSelection(CanUse && canActivationWithProcessor);
                });
            }
        }

        protected void HideSelection()
        {
            if (!CanShowSelection)
            {
                return;
            }
            // While busy, the indicator is hidden but isSelected is left unchanged.
            if (IsBusy)
            {
                selectionIndicator?.HideSelection();
                return;
            }
            isSelected = false;
            if (!CanActivation || !CanKeepSelection() || !activateProcessor.KeepSelection || IsBusy)
            {
                selectionIndicator?.HideSelection();
                // A second hide after the same 0.05 s delay covers a ShowSelection that
                // OnUpdateSelection may already have scheduled.
                TimeManager.PutTimeAction(.05f, () =>
                {
                    if (selectionIndicator != null && selectionIndicator.rendererEnabled)
                    {
                        selectionIndicator?.HideSelection();
                    }
                });
            }
        }
    }
}
