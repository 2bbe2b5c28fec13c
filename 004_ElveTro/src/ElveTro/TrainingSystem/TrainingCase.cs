/*
 * A MonoBehaviour for one training hint. On enable it runs startAction, subscribes to
 * language-change and minimap-button events, and may start an auto-close timer, a timer that ends
 * click blocking, and a gameplay pause; on disable it undoes each of these. The hint closes
 * through Close, reached from the timer, a counted number of mouse clicks in Update, the minimap
 * button for one id, or CloseActive. Close reports the id to TrainingSystem and then runs
 * afterAction and customAction, except for puzzle or comics hints.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Common.UI;

namespace ElveTro.TrainingSystem
{
    public class TrainingCase : MonoBehaviour
    {
        /// <summary>
        /// Sent to TrainingSystem on close and, when no custom tag is used, also used as the
        /// localization key for textObject.
        /// </summary>
        [SerializeField]
        public string trainingId;

        [SerializeField]
        public bool disabled;

        [SerializeField]
        public bool disableOnSE;

        [SerializeField]
        public UnityEvent startAction;

        [SerializeField]
        public UnityEvent afterAction;

        [Header("Настройки локализации")]
        [SerializeField]
        public TMP_Text textObject;

        [SerializeField]
        public bool useCustomLocalizationTag;

        [SerializeField]
        public string customTag;

        [Header("Настройки поведения")]
        [SerializeField]
        private float delayToDisable;

        /// <summary>
        /// Zero turns click closing off; a value N closes the hint on the Nth counted left click in
        /// Update.
        /// </summary>
        [SerializeField]
        private int clicksToClose;

        /// <summary>
        /// Clicks are ignored while isBlocked, which is only set when this flag is on and
        /// blockDuration is non-zero; blocking starts on enable and ends when the Unblock timer
        /// fires.
        /// </summary>
        [SerializeField]
        private bool blockClickingTimer;

        [SerializeField]
        private float blockDuration;

        /// <summary>
        /// Registers the hint as active UI on enable and unregisters it on disable, so the two
        /// calls stay paired.
        /// </summary>
        [SerializeField]
        private bool pauseGameplay;

        private bool isBlocked;

        /// <summary>
        /// Set from code rather than the inspector; it runs after afterAction wherever the
        /// follow-ups fire.
        /// </summary>
        [HideInInspector]
        public Action customAction;

        [Header("Настройки типов")]
        [SerializeField]
        public bool puzzleTraining;

        [SerializeField]
        public bool comicsTraining;

        [SerializeField]
        public bool complexityTraining;

        [SerializeField]
        public bool disableOnRelax;

        [SerializeField]
        public bool mapOnly;

        [Header("Настройка связанных объектов")]
        [SerializeField]
        public GameObject linkedGameObject;

        [SerializeField]
        public bool disableIfObjectNotActiveOrNull;

        /// <summary>
        /// Passed to TrainingSystem.DisableTraining whenever Disable is called, whatever its
        /// argument.
        /// </summary>
        [SerializeField]
        public string disableAnotherId;

        [Header("Настройка связанных обучений")]
        [SerializeField]
        public TrainingCase[] linkedCases;

        public bool disableIfActive;

        public bool disableIfNotActive;

        private TimeActionAlterable timeActionAlterable;
        private TimeActionAlterable unblockActionAlterable;
        /// <summary>
        /// Left clicks counted toward clicksToClose; reset to zero after the closing click.
        /// </summary>
        private int countClick;

        public string TrainingId => trainingId;

        private void OnEnable()
        {
            // Subscriptions are added on every enable and removed again in OnDisable.
            startAction.Invoke();
            EM.StartListening(EventTypes.LanguageChanged, OnLanguageChanged);

            if (delayToDisable != 0)
            {
                // The auto-close and unblock timers keep separate handles, so both are cancelled
                // on disable.
                timeActionAlterable = TimeManager.PutTimeGlobalActionAlterable(delayToDisable, Close);
            }

            if(blockClickingTimer && blockDuration!= 0)
            {
                isBlocked = true;
                unblockActionAlterable = TimeManager.PutTimeGlobalActionAlterable(blockDuration, Unblock);
            }

            if (pauseGameplay)
            {
                UIManager.RegisterActiveUI(true);
            }

            EM.StartListening(EventTypes.MinimapButtonClick, OnOpenButton);
        }

        private void OnDisable()
        {
            if(timeActionAlterable != null)
            {
                timeActionAlterable.Cancel();
            }
            unblockActionAlterable?.Cancel();

            if (pauseGameplay)
            {
                UIManager.RegisterActiveUI(false);
            }   

            EM.StopListening(EventTypes.LanguageChanged, OnLanguageChanged);
            EM.StopListening(EventTypes.MinimapButtonClick, OnOpenButton);
        }

        /// <summary>
        /// Для схлопывания обучения на кнопке "меню уровня"
        /// </summary>
        private void OnOpenButton()
        {
            // Only this one hint id reacts to the minimap button; other cases ignore the event.
            if (trainingId == "case_map_4")
            {
                Close();
            }
        }

        /// <summary>
        /// Destruction also fires afterAction and customAction, so a hint removed without closing
        /// still runs its follow-ups; a hint already closed (hidden) does not run them again.
        /// </summary>
        private void OnDestroy()
        {
            // Unregistering comes first, so the case leaves TrainingSystem even when it is already
            // hidden and the follow-ups are skipped.
            TrainingSystem.UnregisterCase(this);

            if (!gameObject.activeSelf)
                return;
            gameObject.SetActive(false);
            afterAction.Invoke();
            customAction?.Invoke();
        }

        public void BlockUI(bool block)
        {
            UIManager.IsBlockedOnMap = block;
        }

        public void BlockUIWithScroll(bool block)
        {
            UIManager.IsBlockedScroll = block;
        }

        public virtual void Unblock()
        {
            isBlocked = false;
        }

        public virtual void Close()
        {
            // The training is reported closed, and for complexity hints the complexity training as
            // well, before the object is hidden.
            TrainingSystem.CloseTraining(trainingId);
            if (complexityTraining)
            {
                TrainingSystem.CloseComplexityTraining();
            }

            gameObject.SetActive(false);

            if (!gameObject.activeSelf)
            {
                // Puzzle and comics hints stop here, so closing them does not run afterAction or
                // customAction; TrainingOkButton runs them directly instead.
                if (puzzleTraining || comicsTraining)
                    return;

                afterAction.Invoke();
                customAction?.Invoke();
            }
            else
            {
                afterAction.Invoke();
                customAction?.Invoke();
            }
        }

        public void CloseActive()
        {
            // Only a hint active in the hierarchy is closed, so calling this on a hidden case does
            // not repeat the reporting and follow-ups.
            if (gameObject.activeInHierarchy)
            {
                Close();
            }
        }

        public virtual void UnregisterCase()
        {
            TrainingSystem.UnregisterCase(this);
        }

        public void Disable(bool disable)
        {
            disabled = disable;

            if (!string.IsNullOrEmpty(disableAnotherId))
            {
                TrainingSystem.DisableTraining(disableAnotherId);
            }
        }

        public void ChangeLocalizationTag(string _tag)
        {
            customTag = _tag;
            // The new tag takes effect the next time OnLanguageChanged runs; the text is not
            // refreshed here.
            useCustomLocalizationTag = true;
        }

        private void OnLanguageChanged()
        {
            // This runs only on the language-change event; a null textObject is skipped.
            if (textObject != null)
            {
                if (useCustomLocalizationTag)
                {
                    textObject.text = Localization.Get(customTag);
                }
                else
                {
                    textObject.text = Localization.Get(trainingId);
                }               
            }
        }

        private void Update()
        {
            if (clicksToClose != 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Clicks count unless blocking is both configured and still active.
                    if (!blockClickingTimer || !isBlocked || blockDuration == 0)
                    {
                        // Example with clicksToClose 3: the first two clicks raise countClick to 1
                        // and 2; the third finds 2 not below 2, closes the hint and resets the
                        // count.
                        if (countClick < clicksToClose - 1)
                        {
                            countClick++;
                        }
                        else
                        {
                            Close();
                            countClick = 0;
                        }
                    }
                }
            }
        }
    }
}
