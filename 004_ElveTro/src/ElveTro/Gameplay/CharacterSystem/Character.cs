/*
 * A worker unit that a CharacterBase sends out to target objects along waypoints through its
 * WayAgent, and that then returns home. PutAction moves it to a target and stores an action. On
 * arrival it sets the activation animation and invokes that action. CompleteAction then calls
 * GoToBase, whose arrival callback runs ReachBase, frees the unit and refreshes ActionQueue. The
 * characterBase getter looks up a base through CharacterBaseSystem again whenever the cached one
 * is missing or inactive, and on a first binding it can place the unit there. The flags isFree,
 * IsOnBase, canceledAction and goingToPoint together decide whether the unit can be sent out and
 * whether a completion call does anything. OnAwake attaches event listeners and caches components,
 * OnStart2 adds the unit to ActionQueue as a worker, and OnStart3 places or shows it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Animation;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.PathFind;

namespace ElveTro.Gameplay.CharacterSystem
{
    public class Character : ObjectBehaviour, IObject
    {
        #region Свойства
        /// <summary>
        /// Id объекта
        /// </summary>
        [SerializeField, Header("Id объекта")]
        private String id;
        /// <summary>
        /// Id объекта
        /// </summary>
        public String ObjectId => id;
        /// <summary>
        /// Index объекта
        /// </summary>
        [SerializeField, Range(1, 4), Header("Index объекта")]
        private int index = 1;
        /// <summary>
        /// Index объекта
        /// </summary>
        public int Index => index;
        /// <summary>
        /// Two alternative firefighter skins that PutAction switches by alpha: skin2 is shown for
        /// targets whose name contains "quest_fire", and skin1 for every other target.
        /// </summary>
        [SerializeField]
        private SpriteRenderer skin1;
        [SerializeField]
        private SpriteRenderer skin2;
        [SerializeField]
        private bool isBonusCharacter;
        public bool IsBonusCharacter => isBonusCharacter;
        public bool canGoToFinishPoint = true;
        /// <summary>
        /// When true, GoToPoint deactivates the GameObject right after running its completion
        /// callback on arrival.
        /// </summary>
        public bool disableOnFinishPoint = false;
        /// <summary>
        /// Turns on the X-flip in InvertLocalScale; when false, InvertLocalScale writes the skin
        /// scale back unchanged.
        /// </summary>
        [SerializeField]
        private bool invertScaleOnBase = false;

        //Можно ли отправить персонажа
        private bool isFree = false;
        /// <summary>
        /// All three must hold: not busy, bound to a ready base, and not knocked out by a debuff.
        /// </summary>
        public bool IsFree => isFree && IsReady && !disabledByDebuff;

        /// <summary>
        /// Set by CancelCurrentAction and cleared by the next PutAction; while it is true,
        /// CompleteAction returns without sending the unit home.
        /// </summary>
        private bool canceledAction = false;

        /// <summary>
        /// Спавнить персонаж на базе при старте
        /// </summary>
        [SerializeField, Header("Переместить на базу на страте")]
        private bool startOnBase;
        /// <summary>
        /// Отключить персонаж при возвращении на базу
        /// </summary>
        [SerializeField, Header("Отключать персонажа при возвращении на базу")]
        private bool hideOnBase;
        /// <summary>
        /// Могут ли персонажы ходить
        /// </summary>
        [SerializeField]
        private bool canWalk;
        /// <summary>
        /// When true, every animator plays the "Win" state on the OpenWinDialog event.
        /// </summary>
        [SerializeField]
        private bool hasWinAnimation;

        /// <summary>
        /// Готов ли юнит
        /// </summary>
        public bool IsReady => characterBase != null && characterBase.isActiveAndEnabled && (index <= characterBase.MaxCharacterIndex || (characterBase.ActiveBonusCharacter && isBonusCharacter));
        /// <summary>
        /// На базе ли персонаж
        /// </summary>
        public bool IsOnBase { get; private set; }
        /// <summary>
        /// База из которой вышел персонаж
        /// </summary>
        [SerializeField]
        private CharacterBase _characterBase;
        /// <summary>
        /// База из которой вышел персонаж
        /// </summary>
        public CharacterBase characterBase
        {
            // A new lookup happens only when the cached base is null or inactive. If the lookup
            // returns null or the same base, the old value is kept and returned. Example: cached
            // null, startOnBase true, and the lookup returns base B, so B is cached and the unit
            // is placed at B. If the previous base was a non-null inactive one, the unit is
            // rebound without being moved.
            get
            {
                if (_characterBase == null || !_characterBase.isActiveAndEnabled)
                {
                    var lastBase = _characterBase;

                    var nextBase = CharacterBaseSystem.GetBase(this);

                    if (nextBase != null && nextBase != lastBase)
                    {
                        _characterBase = nextBase;

                        if (startOnBase && lastBase == null)
                        {
                            // Reset so that a failing SpawnOnBase logs its delayed error only if
                            // no later spawn succeeds.
                            spawned = false;

                            SpawnOnBase(_characterBase);
                        }
                    }
                }

                return _characterBase;
            }
        }

        [SerializeField]
        private GameObject skinObject;

        //Текущее действие
        private UnityEngine.Events.UnityAction<Character> currentAction { get; set; }

        /// <summary>
        /// Set and cleared by CharacterBase debuff handling; it removes the unit from IsFree and
        /// counts toward the base's debuff icons.
        /// </summary>
        [HideInInspector]
        public bool disabledByDebuff;

        /// <summary>
        /// When set, GoToBase passes false as WayAgent's walk flag and plays RUN, even for units
        /// that can walk.
        /// </summary>
        [HideInInspector]
        public bool forceWalkByBonusDeactivation;
        #endregion

        #region Компоненты
        private Transform m_transform;
        /// <summary>
        /// An empty array by default, so the animator loops do nothing until OnAwake fills it,
        /// including inactive children.
        /// </summary>
        private Animator[] m_animator = new Animator[0];
        private WayAgent m_agent;
        #endregion

        #region Скорость движения
        /// <summary>
        /// Forwards to the WayAgent cached in OnAwake.
        /// </summary>
        public float SpeedMultiplier
        {
            set { m_agent.AgentSpeedMultiplier = value; }
            get { return m_agent.AgentSpeedMultiplier; }
        }
        #endregion

        #region Позиция персонажа
        public Vector2 Position => m_transform.position;
        #endregion

        #region Проверки
        /// <summary>
        /// Set by GoToPoint; while it is true, CompleteAction ignores calls.
        /// </summary>
        private bool goingToPoint;
        /// <summary>
        /// A disable request that DisableOnBase stores while the unit is away; ReachBase applies it
        /// and clears it on the next arrival.
        /// </summary>
        private bool disableOnBase;
        #endregion

        /// <summary>
        /// The unit starts free with its skin hidden; OnStart3 or a dispatch shows the skin.
        /// </summary>
        protected override void OnAwake()
        {
            isFree = true;

            m_agent = GetComponent<WayAgent>();
            // Each waypoint change updates the animator facing through OnChangeDirection.
            m_agent.onWaypointChanged += OnChangeDirection;

            m_transform = transform;
            m_animator = GetComponentsInChildren<Animator>(true);

            SetSkinEnable(false);

            EM.StartListening(EventTypes.UpdateBaseAfterDebuff, UpdateBaseAfterDebuff);

            EM.StartListening(EventTypes.OpenWinDialog, (data) =>
            {
                if (hasWinAnimation)
                {
                    foreach (var animator in m_animator)
                        animator.Play("Win");
                }
            });
        }

        public override void OnStart2()
        {
            ActionQueue.AddWorker(this);
        }

        /// <summary>
        /// Reading IsReady runs the characterBase getter, which rebinds the unit to another
        /// registered base if its current one is missing or disabled; the bool itself is discarded.
        /// </summary>
        public void UpdateBaseAfterDebuff()
        {
            var state = IsReady;
        }

        /// <summary>
        /// Without startOnBase the unit stays where it stands, visible and marked busy, so it
        /// cannot be dispatched until something frees it.
        /// </summary>
        public override void OnStart3()
        {
            if (startOnBase)
            {
                spawned = false;

                SpawnOnBase(characterBase);
            }
            else
            {
                isFree = false;
                SetSkinEnable(true);
            }

            EM.Trigger(EventTypes.CharacterInitialized, this);

            // Flips the skin for standing on the base, if invertScaleOnBase is set, and turns it
            // to face (0,1).
            InvertLocalScale(true);

            SkinLookAtCamera();
        }

        private void SetSkinEnable(bool enable)
        {
            skinObject.SetActive(enable);
        }

        private bool spawned;
        /// <summary>
        /// Marks the unit as on base and moves it to the first approach point of the PathApproaches
        /// on the base or one of its parents. Any exception is only logged one TimeManager time
        /// unit later, and only if spawned is still false by then. A successful spawn in between,
        /// for example from the characterBase getter, suppresses the error.
        /// </summary>
        private void SpawnOnBase(CharacterBase charBase)
        {
            try
            {
                if (charBase != null)
                {
                    ReachBase();

                    var approach = charBase.GetComponentInParent<PathApproaches>().Approaches.FirstOrDefault();

                    transform.position = approach.Position;

                    if (characterBase.gameObject.activeSelf)
                        characterBase?.OnCharactersUpdated();

                    spawned = true;
                }
            }
            catch (System.Exception e)
            {
                TimeManager.PutTimeGlobalAction(1, () =>
                {
                    if (!spawned)
                        Debug.LogError("Не удалось заспавнить персонажа " + this.name + " на базе! " + e.Message, this);
                });
            }
        }

        #region NeighborSystem
        public NeighborObject GetNeighborObject()
        {
            return characterBase?.GetComponentInParent<NeighborObject>();
        }
        #endregion

        /// <summary>
        /// Waits the given seconds in scaled game time, then runs the action; it must be started as
        /// a coroutine.
        /// </summary>
        private IEnumerator ActionAfterSeconds(float seconds, System.Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="target">Объект, к которому идет персонаж</param>
        public void PutAction(PathApproaches target, ObjectControl targetObject, UnityEngine.Events.UnityAction<Character> activateAction)
        {
            // Skins are switched only for the exact id "firefighter", with both skins assigned and
            // no FirefighterFarmTest component; one skin gets alpha 1 and the other alpha 0.
            if (GetComponent<FirefighterFarmTest>() == null)
                if (id == "firefighter" && skin1 != null && skin2 != null)
                {
                    if (targetObject.name.Contains("quest_fire"))
                    {
                        skin2.color = new Color(skin2.color.r, skin2.color.g, skin2.color.b, 1);
                        skin1.color = new Color(skin1.color.r, skin1.color.g, skin1.color.b, 0);
                    }
                    else
                    {
                        skin2.color = new Color(skin2.color.r, skin2.color.g, skin2.color.b, 0);
                        skin1.color = new Color(skin1.color.r, skin1.color.g, skin1.color.b, 1);
                    }
                }

            // The arrival callback reads currentAction when the unit arrives, not when it is
            // dispatched. If CancelCurrentAction clears it before arrival, nothing is invoked.
            m_agent.MoveTo(target, default(bool), () =>
            {
                var action = targetObject.GetComponent<CharacterCustomActivationAnimation>();

                foreach (var animator in m_animator)
                {
                    if (action == null)
                    {
                        animator.SetInteger("State", (int)AnimationStates.ACTIVATING);
                    }
                    else
                    {
                        // The custom name is parsed as an AnimationStates member,
                        // case-sensitively. Example: "RUN" gives RUN's integer value, while an
                        // unknown name throws; the exception is caught and ACTIVATING is used.
                        var state = (int)AnimationStates.ACTIVATING;

                        try
                        {
                            state = (int)Enum.Parse(typeof(AnimationStates), action.animationName);
                            animator.SetInteger("State", state);
                        }
                        catch
                        {
                            animator.SetInteger("State", state);
                        }
                    }
                }

                // The target template's own animators also switch to ACTIVATING.
                var animators = targetObject.Template.GetComponentsInChildren<Animator>();

                if (animators != null)
                    foreach (var anim in animators)
                        anim.SetInteger("State", (int)AnimationStates.ACTIVATING);

                if (currentAction != null)
                    currentAction(this);
            });

            // Clears any earlier cancel so that CompleteAction works again, marks the unit busy,
            // and stores the action for the arrival callback.
            canceledAction = false;
            isFree = false;
            currentAction = activateAction;
            // Calls OnCharacterTook on the target and its children, passing the target object;
            // DontRequireReceiver keeps it silent when none of them has that method.
            target.BroadcastMessage("OnCharacterTook", targetObject, SendMessageOptions.DontRequireReceiver);

            // Leaving the base reactivates the GameObject, shows and unflips the skin, and
            // refreshes the base's icon count.
            if (IsOnBase)
                LeaveBase();

            foreach (var animator in m_animator)
            {
                animator.SetInteger("State", (int)AnimationStates.RUN);
            }

            SetSkinEnable(true);
        }

        /// <summary>
        /// With freeOnBase false, the unit becomes free and the queue is updated at once, so it can
        /// be reassigned while walking home. With freeOnBase true, it carries (CARRY_RUN) and
        /// becomes free only when it arrives. giveAction runs after ReachBase on arrival.
        /// </summary>
        public void CompleteAction(bool freeOnBase, UnityEngine.Events.UnityAction giveAction = null)
        {
            if (goingToPoint)
                return;

            if (canceledAction)
                return;

            if (!freeOnBase)
            {
                isFree = true;
                ActionQueue.UpdateQueue();
            }

            GoToBase(freeOnBase, giveAction);
        }

        /// <summary>
        /// Skipped only when "MagicBonusWorker" is both the current magic and in the invoked list;
        /// in every other case DisableOnBase runs.
        /// </summary>
        public void ForceDisable()
        {
            if (!ActionQueue.currentInvokedMagics.Contains("MagicBonusWorker") || ActionQueue.currentMagic != "MagicBonusWorker")
                DisableOnBase();
        }

        /// <summary>
        /// Snaps the heading to one of eight directions and mirrors X. Example: a move by (3,1)
        /// normalizes to (0.949,0.316), rounds to (1,0) and is sent as (-1,0). A move by (1,1)
        /// stays (0.707,0.707) and is sent as (-0.707,0.707). When from equals to, normalized is
        /// zero and (0,0) is sent.
        /// </summary>
        private void OnChangeDirection(Vector2 from, Vector2 to)
        {
            Vector2 direction = (to - from).normalized;

            direction = new Vector2(Mathf.Round(direction.x), Mathf.Round(direction.y));

            direction = direction.normalized;

            SetDirection(new Vector2(-direction.x, direction.y));
        }

        private void SkinLookAtCamera()
        {
            SetDirection(new Vector2(0, 1));
        }

        private void SetDirection(Vector2 direction)
        {
            foreach (var animator in m_animator)
            {
                animator.SetFloat("DirectionX", direction.x);
                animator.SetFloat("DirectionY", direction.y);
            }
        }

        /// <summary>
        /// Using Abs makes the flip idempotent: scale x 2 with isInvert true becomes -2, and
        /// applying it again leaves -2. A firefighter without FirefighterFarmTest flips each skin
        /// renderer instead of skinObject.
        /// </summary>
        private void InvertLocalScale(bool isInvert)
        {
            var newScale = skinObject.transform.localScale;

            if (invertScaleOnBase)
            {
                var firefighterFarmTest = GetComponent<FirefighterFarmTest>();
                if (id.Contains("firefighter") && firefighterFarmTest == null)
                {
                    var skin1ObjectScale = skin1.gameObject.transform.localScale;
                    skin1ObjectScale.x = isInvert ? -Math.Abs(skin1ObjectScale.x) : Math.Abs(skin1ObjectScale.x);
                    skin1.gameObject.transform.localScale = skin1ObjectScale;

                    var skin2ObjectScale = skin2.gameObject.transform.localScale;
                    skin2ObjectScale.x = isInvert ? -Math.Abs(skin2ObjectScale.x) : Math.Abs(skin2ObjectScale.x);
                    skin2.gameObject.transform.localScale = skin2ObjectScale;
                }
                else
                {
                    newScale.x = isInvert ? -Math.Abs(newScale.x) : Math.Abs(newScale.x);
                }
            }

            skinObject.transform.localScale = newScale;
        }

        /// <summary>
        /// Stops movement, sets IDLE, drops the pending action and frees the unit in place.
        /// IsOnBase is not changed and no trip home is started. canceledAction then blocks
        /// CompleteAction until the next PutAction.
        /// </summary>
        public void CancelCurrentAction()
        {
            canceledAction = true;

            foreach (var animator in m_animator)
            {
                animator.SetInteger("State", (int)AnimationStates.IDLE);
            }

            m_agent.CancelMove();

            currentAction = null;

            isFree = true;
        }

        /// <summary>
        /// On base, the unit is deactivated now and the base is refreshed; if that call throws, the
        /// global UpdateCharacters event is raised instead. When away, the disable is deferred to
        /// ReachBase.
        /// </summary>
        public void DisableOnBase()
        {
            if (IsOnBase)
            {
                gameObject.SetActive(false);

                try
                {
                    characterBase.OnCharactersUpdated();
                }
                catch
                {
                    EM.Trigger(EventTypes.UpdateCharacters);
                }

                // Dropping the cached base makes the next characterBase access look a base up
                // again.
                _characterBase = null;
            }
            else
            {
                disableOnBase = true;
            }
        }

        private void LeaveBase()
        {
            gameObject.SetActive(true);

            SetSkinEnable(true);

            InvertLocalScale(false);

            IsOnBase = false;
            characterBase.OnCharactersUpdated();
        }

        /// <summary>
        /// Skin visibility follows hideOnBase. The base's icons are refreshed only while its object
        /// is active. A pending deferred disable is applied before the ReachBase events fire.
        /// </summary>
        private void ReachBase()
        {
            if (hideOnBase)
            {
                SetSkinEnable(false);
            }
            else
            {
                SetSkinEnable(true);
            }

            IsOnBase = true;

            if (characterBase.gameObject.activeSelf)
                characterBase.OnCharactersUpdated();

            if (disableOnBase)
            {
                gameObject.SetActive(false);

                _characterBase = null;

                disableOnBase = false;
            }

            EM.Trigger(CharacterEventTypes.ReachBase, this);

            if (IsBonusCharacter)
            {
                EM.Trigger(EventTypes.ReachBaseBonusCharacter);
            }

            if (id.Contains("tweedle"))
                ActionQueue.HasActions("tweedle");
        }

        /// <summary>
        /// Returns without doing anything when no base can be resolved. The walk flag is true only
        /// for a non-standard, non-carrying trip by a unit that can walk and is not forced to run.
        /// Example: freeOnBase false, canWalk true and no force gives walk flag true and WALK.
        /// freeOnBase true gives CARRY_RUN with walk flag false.
        /// </summary>
        private void GoToBase(bool freeOnBase, UnityEngine.Events.UnityAction completeAction = null, bool standardRun = false)
        {
            if (characterBase == null)
                return;

            var approach = characterBase.GetComponentInParent<PathApproaches>();

            m_agent.MoveTo(approach, !standardRun && !freeOnBase && canWalk && !forceWalkByBonusDeactivation, () =>
            {
                ReachBase();

                // Arrival frees the unit and updates the queue whatever freeOnBase was.
                isFree = true;
                ActionQueue.UpdateQueue();

                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.IDLE);
                }

                SkinLookAtCamera();

                InvertLocalScale(true);

                if (completeAction != null)
                    completeAction();
            });

            if (!standardRun & freeOnBase)
            {
                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.CARRY_RUN);
                }
            }
            else if (forceWalkByBonusDeactivation)
            {
                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.RUN);
                }
            }
            else if (!standardRun && canWalk)
            {
                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.WALK);
                }
            }
            else
            {
                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.RUN);
                }
            }

            InvertLocalScale(false);
        }

        /// <summary>
        /// Forgets the cached base so that the next characterBase access looks a base up again.
        /// </summary>
        public void ResetBase()
        {
            _characterBase = null;
        }

        /// <summary>
        /// A plain return home: no carrying, RUN animation, walk flag false and no completion
        /// callback.
        /// </summary>
        public void GoToBase()
        {
            GoToBase(default(bool), default(UnityAction), true);
        }

        /// <summary>
        /// Marks the unit busy and moves it to the waypoint with the walk flag false, playing RUN.
        /// From now on CompleteAction ignores calls.
        /// </summary>
        public void GoToPoint(Waypoint point, UnityEngine.Events.UnityAction completeAction = null)
        {
            goingToPoint = true;

            InvertLocalScale(false);

            m_agent.MoveTo(point, false, () =>
            {
                foreach (var animator in m_animator)
                {
                    animator.SetInteger("State", (int)AnimationStates.IDLE);
                }

                SkinLookAtCamera();

                if (completeAction != null)
                    completeAction();

                if (this.disableOnFinishPoint)
                {
                    this.gameObject.SetActive(false);
                }
            });

            isFree = false;

            SetSkinEnable(true);

            foreach (var animator in m_animator)
            {
                animator.SetInteger("State", (int)AnimationStates.RUN);
            }
        }

        /// <summary>
        /// Names this unit as the base's debuff target before starting the debuff, because the
        /// base's ActivateDebuff acts only on the unit named that way.
        /// </summary>
        public void ActivateDebuff(float time)
        {
            characterBase.SetDebuffCharacter(this);
            characterBase.ActivateDebuff(time);
        }

        public void DeactivateDebuff()
        {
            characterBase.DeactivateDebuff();
        }

        /// <summary>
        /// Only a Renderer on skinObject itself is changed; renderers on its children keep their
        /// sorting, and nothing happens if skinObject has none.
        /// </summary>
        public void SetSortingLayer(int layer, int orderInLayer)
        {
            var skinRenderer = skinObject.GetComponent<Renderer>();

            if (skinRenderer != null)
            {
                skinRenderer.sortingLayerID = layer;
                skinRenderer.sortingOrder = orderInLayer;
            }
        }
    }
}
