/*
 * Models a building whose "health" drains over a recharge timer and is topped up by using it.
 * Awake reads the costs and timings from the object's params. Enabling starts the timer; each tick
 * turns progress p into a percent, feeds the indicators and steps through intermediate sprites.
 * When the timer finishes, the configured ActionType removes or hides the object or its parent.
 * Paying resources and finishing a use moves the timer's start later, which raises health again;
 * rechargeAction is the shared timer every one of these paths works on.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Animation;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class MaintainingState : InteractableMechanic
    {
        ObjectResources takeResources;
        ObjectResources fineResources;
        [SerializeField]
        ActionType afterActivationAction;
        float usingTime;
        float rechargeTime;
        float increaseHealth;
        int fineTime;

        /// <summary>
        /// Created in StartProcessing, so it stays null until the object has been enabled after
        /// init.
        /// </summary>
        public TimeActionAlterable rechargeAction;

        ElveTro.Gameplay.Indicators.MaintainingIndicator maintainingIndicator;
        ElveTro.Gameplay.Indicators.MaintainingProgressBar maintainingProgressBar;
        public event System.Action onProcessingDone;
        [SerializeField]
        Sprite[] intermediateSpriteStates;
        /// <summary>
        /// Parallel to intermediateSpriteStates: each entry is the health percent at or below which
        /// the matching sprite is shown. The entries are expected in descending order, for example
        /// [100, 60, 30].
        /// </summary>
        [SerializeField]
        int[] intermediateSpriteStatesPercents;
        int currentState;
        /// <summary>
        /// Health as a whole percent, written on each tick of rechargeAction and read by
        /// OnEndUsing.
        /// </summary>
        int percent;

        [SerializeField]
        SpriteRenderer skin;

        public override bool CanUse =>
            ResourceSystem.ResourceSystem.CheckResources(takeResources);

        protected override bool UpdateSelectionByResources =>
            (takeResources != null);

        //Faza I - init
        protected override void OnAwake()
        {
            // A param missing or of another type gives null, which also turns off
            // UpdateSelectionByResources.
            takeResources = (objectControl.Params["Take Resources"] as ObjectResources);
            try
            {
                // A failure reading this param is swallowed, leaving fineResources null.
                fineResources = (objectControl.Params["Special Resources"] as ObjectResources);
            }
            catch
            {
                
            }
            // A fraction of the recharge time; 0.25 restores a quarter of full health per use.
            increaseHealth = (float)objectControl.Params["Special Float"];
            rechargeTime = (float)objectControl.Params["Recharge Time"];
            // A null param gives a using time of 0.
            usingTime = (float?)objectControl.Params["Using Time"] ?? 0;
            try
            {
                fineTime = (int)objectControl.Params["Special Int"];
            }
            catch
            {
                fineTime = 0;
            }

            maintainingIndicator = GetComponentInChildren<ElveTro.Gameplay.Indicators.MaintainingIndicator>();
            // The indicators start full: the indicator takes a percent, the progress bar a 0..1
            // fraction.
            maintainingIndicator?.SetPercent(100);
            maintainingProgressBar = GetComponentInChildren<ElveTro.Gameplay.Indicators.MaintainingProgressBar>();
            maintainingProgressBar?.SetPercent(1);
        }

        //Faza II - after init
        protected override void OnAfterEnable()
        {
            StartProcessing();
        }

        /// <summary>
        /// Puts every child animator into the RECHARGE state, resets to the first sprite, then
        /// starts the draining timer.
        /// </summary>
        void StartProcessing()
        {
            var animators = GetComponentsInChildren<Animator>();
            if (animators!=null)
            {
                foreach (var animator in animators)
                {
                    animator.SetInteger("State", (int)AnimationStates.RECHARGE);
                }
            }

            currentState = 0;

            if (intermediateSpriteStates.Length > 0)
            {
                skin.sprite = intermediateSpriteStates[0];
            }

            rechargeAction = TimeManager.PutTimeActionAlterable(rechargeTime, (p) => {
                // Truncates the remaining fraction, so p 0.37 gives 63. A sprite advances only
                // when the next threshold reaches the current percent, and by at most one step per
                // tick. With thresholds [100, 60, 30], sprite 1 shows from 60 and sprite 2 from
                // 30.
                percent = (int)((1 - p) * 100);
                maintainingIndicator?.SetPercent(percent);
                maintainingProgressBar?.SetPercent((1 - p));
                if (intermediateSpriteStates.Length > 0)
                {
                    if ((currentState + 1 < intermediateSpriteStates.Length) && (intermediateSpriteStatesPercents[currentState + 1] >= percent))
                    {
                        skin.sprite = intermediateSpriteStates[currentState + 1];
                        currentState++;
                    }
                }
            }, OnProcessingDone);
        }

        /// <summary>
        /// The event fires before the indicators are zeroed and before the object may be destroyed
        /// or deactivated.
        /// </summary>
        void OnProcessingDone()
        {
            onProcessingDone?.Invoke();
            maintainingIndicator?.SetPercent(0);
            maintainingProgressBar?.SetPercent(0);

            switch (afterActivationAction)
            {
                case ActionType.Remove:
                    Destroy(gameObject);
                    Effects.EffectLauncher.ShowDisappearEffect(template.Position);
                    break;
                case ActionType.Inactivate:
                    gameObject.SetActive(false);
                    break;
                case ActionType.RemoveParent:
                    // Without a parent, this falls back to acting on this object itself.
                    var parent = transform.parent;
                    if(parent!=null)
                    {
                        Destroy(parent.gameObject);
                    } else
                    {
                        Destroy(gameObject);
                    }
                    Effects.EffectLauncher.ShowDisappearEffect(template.Position);
                    break;
                case ActionType.InactivateParent:
                    var parentI = transform.parent;
                    if (parentI != null)
                    {
                        parentI.gameObject.SetActive(false);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                    break;
            }
        }

        //Использовать наборы ресурсов
        public override void OnStartUsing()
        {
            base.OnStartUsing();
            // Schedules OnEndUsing after usingTime, with no progress callback.
            TimeManager.PutTimeActionAlterable(usingTime, OnEndUsing);
        }

        protected override void OnEndUsing()
        {
            base.OnEndUsing();
            if(intermediateSpriteStates.Length>0)
            {
                int i = 0;
                // Picks the sprite for the health the use is about to restore. With thresholds
                // [100, 60, 30], percent 20 and increaseHealth 0.3, the target is 50. The loop
                // stops at the last index, 2, and stepping back one gives sprite 1, whose range
                // covers 60 down to 30. A target of 70 stops at index 1 and steps back to 0.
                float destinationPercent = increaseHealth * 100 + percent;
                while ((i < (intermediateSpriteStates.Length - 1)) && (intermediateSpriteStatesPercents[i] > destinationPercent))
                {
                    i++;
                }
                if (i != 0)
                {
                    i--;
                }
                skin.sprite = intermediateSpriteStates[i];
                currentState = i;
            }
            
        }

        //Управление анимацией выделения объекта
        protected override void OnSelectionApproved()
        {
            tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources);
        }

        //Управление логикой объекта
        protected override void OnActionApproved()
        {
            // Deducts the cost when the action is approved; OnActionCanceled puts the same set
            // back.
            ResourceSystem.ResourceSystem.GetResources(takeResources);
        }

        protected override void OnActionUnapproved()
        {
            tooltipIndicator?.Show(Localization.Get(objectControl.Params.Id), null, takeResources, null, true);
        }

        public override void OnActionCanceled()
        {
            ResourceSystem.ResourceSystem.PutResources(takeResources);
        }

        /// <summary>
        /// Moving the start later lowers progress, and so raises health. Take rechargeTime 100 and
        /// increaseHealth 0.25. Progress 0.6 adds 25 s and drops to 0.35. Progress 0.1 adds only 10
        /// s and drops to 0, which caps health at full.
        /// </summary>
        public override void OnUsingProcessDone()
        {
            
            if (rechargeAction.Progress > increaseHealth)
            {
                rechargeAction.AddStartTime(rechargeTime*increaseHealth);
            } else
            {
                rechargeAction.AddStartTime(rechargeTime*rechargeAction.Progress);
            }
            
        }

        /// <summary>
        /// Moving the start time later winds a drained timer back to progress 1 - increaseHealth,
        /// so health equals increaseHealth, e.g. 0.25 gives 25%.
        /// </summary>
        public void ActivateFromZero()
        {
            rechargeAction.AddStartTime(rechargeTime * increaseHealth);
            if (intermediateSpriteStates.Length > 0)
            {
                // Same search as in OnEndUsing, aimed at increaseHealth alone, because health
                // starts from zero here.
                int i = 0;
                while ((i < (intermediateSpriteStates.Length - 1)) && (intermediateSpriteStatesPercents[i] > increaseHealth * 100))
                {
                    i++;
                }
                if (i != 0)
                {
                    i--;
                }
                skin.sprite = intermediateSpriteStates[i];
                currentState = i;
            }
        }
        
        /// <summary>
        /// Does nothing before StartProcessing has created the timer.
        /// </summary>
        public void SetPause(bool isPause)
        {
            if(rechargeAction!=null)
            {
                rechargeAction.Pause(isPause);
            }
        }
    }
}
