/*
 * Lets a player use an object for a set time and then receive its Give Resources, after which the
 * object may be removed or hidden. OnAwake reads the resources and Using Time from the object's
 * params. OnStartUsing copies the resources to send and starts an alterable timed action whose end
 * calls OnEndUsing, which runs the after-activation action and shows tooltips. OnUsingProcessDone
 * hands that copy to the resource system. Objects with a HoverActivationProcessor take their own
 * path: they fly toward the resource's place in the UI instead of showing a progress bar, and
 * ShowEnableEffect can play a drop-in animation for them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Attributes;
using ElveTro.Common.Times;
using ElveTro.Gameplay.Effects;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ResourceSystem.UI;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class Collect : InteractableMechanic, IUsingTimeMultiplier
    {
        [SerializeField] private ActionType afterActivationAction;
        [SerializeField] private bool showSpecialTooltip = false;
        
        private ObjectResources giveResources;
        private float usingTime;
        private TimeActionAlterable usingAction;
        /// <summary>
        /// Resources granted by the current use; refilled from giveResources at each start of use,
        /// then read by the tooltips and by OnUsingProcessDone.
        /// </summary>
        private ObjectResources _toSend;
        protected ProgressBarIndicator progressBar;
        protected PlayUsingEffect usingEffect;
        [HideInInspector] public bool deactivateAfterUse = false;

        [ReadOnlyInInspector] [SerializeField] private float usingTimeMultiplier = 1;
        /// <summary>
        /// The getter yields 0 in super speed mode, so each use ends at once. Setting it rescales a
        /// use in progress: with usingTime 3 and a new multiplier of 2, the running action is set
        /// to 6 seconds.
        /// </summary>
        public float UsingTimeMultiplier
        {
            get { return usingTimeMultiplier * (DebugHelperConsts.IsSuperSpeedActivateMode ? 0 : 1); }
            set
            {
                usingTimeMultiplier = value;
                if (usingAction != null)
                {
                    usingAction.SetTime(usingTime * UsingTimeMultiplier);
                }
            }
        }
        
        private HoverActivationProcessor hoverProcessor;

        protected override void OnAwake()
        {
            progressBar = GetComponentInChildren<ProgressBarIndicator>();
            usingEffect = GetComponentInChildren<PlayUsingEffect>();

            this.giveResources = this.objectControl.Params["Give Resources"] as ObjectResources;
            hoverProcessor = GetComponent<HoverActivationProcessor>();
            
            // The hover path skips the Using Time param and its error. Only the first entry of
            // Give Resources is used here, and it is put into the resource system with an amount
            // of zero.
            if (hoverProcessor != null)
            {
                usingTime = 1;
                var item = this.giveResources.Copy().FirstOrDefault();
                
                
                var or = new ObjectResources();
                or.Add(item.Key,0);
                ResourceSystem.ResourceSystem.PutResources(or);
                return;
            }
            // A missing param leaves usingTime at 0 and logs an error, so uses of this object
            // finish at once.
            float? usingTimeParam = (float?)this.objectControl.Params["Using Time"];
            if (usingTimeParam != null)
            {
                this.usingTime = (float)usingTimeParam;
            }
            else
            {
                this.usingTime = 0;
                Debug.LogError("Отсутствует параметр UsingTime у механики Collect объекта " + this.objectControl.ObjectId + "!", this.objectControl);
            }
        }

        /// <summary>
        /// Only hover objects animate, and their colliders stay off for the whole animation. The
        /// object drops from 0.3 above its place to 0.15, bounces up to 0.2, falls back to 0.15 and
        /// then settles. That is four steps of 0.25 seconds, one second in all. The start and
        /// bounce points are built with z set to 0.
        /// </summary>
        public void ShowEnableEffect()
        {
            if (hoverProcessor != null)
            {
                var coll2D = gameObject.GetComponentInChildren<Collider2D>();
                var coll = gameObject.GetComponentInChildren<Collider>();

                if (coll2D != null)
                {
                    coll2D.enabled = false;
                }

                if (coll != null)
                {
                    coll.enabled = false;
                }

                var endPosition = this.transform.position;
                var startPosition = new Vector3(endPosition.x, endPosition.y + 0.3f);
                var targetPosition = new Vector3(endPosition.x, endPosition.y + 0.15f);
                var bouncePosition = new Vector3(endPosition.x, endPosition.y + 0.2f);

                TimeManager.PutTimeAction(0.25f, p =>
                {
                    this.transform.position = Vector3.Lerp(startPosition, targetPosition, p);
                }, () =>
                {
                    TimeManager.PutTimeAction(0.25f, p =>
                    {
                        this.transform.position = Vector3.Lerp(targetPosition, bouncePosition, p);

                    }, () =>
                    {
                        TimeManager.PutTimeAction(0.25f, p =>
                        {
                            this.transform.position = Vector3.Lerp(bouncePosition, targetPosition, p);

                        }, () =>
                        {
                            TimeManager.PutTimeAction(0.25f, p =>
                            {
                                this.transform.position = Vector3.Lerp(targetPosition, endPosition, p);
                            }, () =>
                            {
                                if (coll2D != null)
                                {
                                    coll2D.enabled = true;
                                }

                                if (coll != null)
                                {
                                    coll.enabled = true;
                                }
                            });

                        });
                    });
                });
            }
        }
        
        protected override void OnSelectionApproved()
        {
            tooltipIndicator?.Show(Localization.Get(this.objectControl.Params.Id), null, null, giveResources);
        }

        public override void OnStartUsing()
        {
	        base.OnStartUsing();

	        // When giveResources is null, _toSend keeps whatever the previous use left in it.
	        if (this.giveResources != null)
	        {
		        this._toSend = this.giveResources.Copy();
	        }

	        if (hoverProcessor != null)
	        {
		        if (this._toSend != null)
		        {
			        var item = this._toSend.FirstOrDefault();
			        var startPosition = this.transform.position;
			        bool onResourcePanel = false;
			        // Gives a nullable screen point; when there is none, usingTime drops to 0 and
			        // the use ends without a flight.
			        var position = UIResourcesManager.GetResourcePosition(item.Key, out onResourcePanel);

			        if (position != null)
			        {
				        usingTime = 1;
				        Vector3 endPosition = Camera.main.ScreenToWorldPoint(position.Value);
				        // Offsets the world target from the resource's spot: 0.2 left and 0.5 down
				        // when it is not on the panel, 1 to the right when it is. Both the target
				        // and the object are pinned at z -10 for the flight.
				        if (!onResourcePanel)
				        {
					        endPosition = new Vector3(endPosition.x - 0.2f, endPosition.y - 0.5f, -10);
				        }
				        else
				        {
					        endPosition = new Vector3(endPosition.x + 1f, endPosition.y, -10);
				        }

				        transform.position = new Vector3(transform.position.x, transform.position.y, -10);
				        TimeManager.PutTimeAction(1f, p =>
				        {
					        this.transform.position = Vector3.Lerp(startPosition, endPosition, p);
				        }, () =>
				        {
				        });
				        // Objects that outlive the use are put back at their start place at 1.1
				        // seconds, just after the one-second flight ends.
				        if (this.afterActivationAction != ActionType.Remove && this.afterActivationAction != ActionType.RemoveParent)
				        {
					        TimeManager.PutTimeAction(1.1f, p =>
					        {
					        }, () =>
					        {
						        this.transform.position = startPosition;
					        });
				        }
			        }
			        else
			        {
				        usingTime = 0;
			        }
		        }

		        // This timer, not the flight, decides when OnEndUsing runs; its progress callback
		        // does nothing.
		        this.usingAction = TimeManager.PutTimeActionAlterable(this.usingTime * UsingTimeMultiplier, p => { },
			        this.OnEndUsing);
		        return;
	        }
            
            // In a non-hover use, the effect and the progress bar both run for usingTime times the
            // multiplier.
            this.usingEffect?.Play(this.usingTime * UsingTimeMultiplier);

            this.usingAction = TimeManager.PutTimeActionAlterable(this.usingTime * UsingTimeMultiplier, p =>
            {
                this.progressBar?.ShowProgressBar(p);
            }, OnEndUsing);
        }

        protected override void OnEndUsing()
        {
            // Cleared first so that a later UsingTimeMultiplier change no longer touches the
            // finished action.
            this.usingAction = null;
            base.OnEndUsing();
            this.progressBar?.HideProgressBar();

            // Clears lastChildObject on a ConstructionResources found in a parent, when there is
            // one.
            if (GetComponentInParent<ConstructionResources>() != null)
            {
                GetComponentInParent<ConstructionResources>().lastChildObject = null;
            }

            switch (this.afterActivationAction)
            {
                case ActionType.Remove:
                    // Destroy takes effect at the end of the frame, so template.Position can still
                    // be read in the next line.
                    Destroy(this.gameObject);
                    EffectLauncher.ShowDisappearEffect(this.template.Position);
                    break;
                case ActionType.Inactivate:
                    this.gameObject.SetActive(false);
                    break;
                case ActionType.RemoveParent:
                    Transform parent = this.transform.parent;
                    if (parent != null)
                    {
                        // With no parent, this removes the object itself, just as the
                        // InactivateParent case hides the object itself.
                        Destroy(parent.gameObject);
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                    EffectLauncher.ShowDisappearEffect(this.template.Position);
                    break;
                case ActionType.InactivateParent:
                    Transform parentTransform = this.transform.parent;
                    if (parentTransform != null)
                    {
                        parentTransform.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.gameObject.SetActive(false);
                    }
                    break;
            }

            // Runs after the switch and resets the flag first, so each request hides the object
            // once.
            if (deactivateAfterUse)
            {
                deactivateAfterUse = false;
                this.gameObject.SetActive(false);
            }

            if (showSpecialTooltip && hoverProcessor == null && this._toSend != null)
            {
                // Tooltips stack upward 0.5 apart: three resources appear 0.5, 1.0 and 1.5 above
                // the object. Only non-hover objects with showSpecialTooltip set get them.
                int stack = 0;
                foreach (var result in this._toSend)
                {
                    if (stack > 0)
                    {
                        var bonus = stack * 0.5f;
                        Vector3 position = new Vector3(transform.position.x, transform.position.y+0.5f+bonus, transform.position.z);
                        ObjectTooltipManager.ShowTooltip(result.Key, "+" + result.Value, position);
                    }
                    else
                    {
                        Vector3 position = new Vector3(transform.position.x, transform.position.y+0.5f, transform.position.z);
                        ObjectTooltipManager.ShowTooltip(result.Key, "+" + result.Value, position);
                    }
                    stack++;
                }
            }
        }

        /// <summary>
        /// Grants the copy made in OnStartUsing.
        /// </summary>
        public override void OnUsingProcessDone()
        {
	        ResourceSystem.ResourceSystem.PutResources(this._toSend);
        }
    }
}
