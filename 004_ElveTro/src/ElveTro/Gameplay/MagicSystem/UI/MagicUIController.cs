/*
 * Drives the magic panel from event bus messages. An interval shows the panel and runs the
 * progress bar, and a renewal fills the selector slots with the interval's magic ids. A click on a
 * slot sends ProcessorSelected. For an instant magic with zero time, all ready slots are then
 * reset. Otherwise the chosen slot moves into the selected area and the others close. StartUsing
 * drains the selected slot's fill over the magic's time, and ResetSelectedProcessor animates it
 * back. A Lose event restores every slot at once. selectedAbility, with its saved start scale and
 * position, is the state shared by these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.LoseSystem;

namespace ElveTro.Gameplay.MagicSystem.UI
{
    public class MagicUIController : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Scale of the progress bar; at 1 the bar shows the time action's progress unchanged.
        /// </summary>
        const float MAX_PROGRESS_BAR_VALUE = 1;
        /// <summary>
        /// While a magic is used, the selected slot's fill runs between these bounds, so it never
        /// shows quite full or quite empty.
        /// </summary>
        const float MIN_ABILITY_PROGRESS_BAR_VALUE = 0.1f;
        const float MAX_ABILITY_PROGRESS_BAR_VALUE = 0.9f;


        [SerializeField] WaveProgressBar progressBar;
        [SerializeField] RectTransform selectedAbilityTr;
        [SerializeField] RectTransform magicAbilitiesTr;
        [SerializeField] Animator magicWarningAnimator;
        [SerializeField] RectTransform tooltipPoint;

        [SerializeField] Vector2 selectedAbilityTargetPos;
        [SerializeField] Vector2 selectedAbilityTargetSize;

        [SerializeField] List<MagicUIProcessorSelector> magicUIAbilities;


        MagicUIProcessorSelector selectedAbility;
        Vector2 selectedStartScale;
        Vector2 selectedStartPosition;


        /// <summary>
        /// Listeners are added in Awake and removed in OnDestroy, not tied to enabling, so the
        /// panel still receives events after it hides itself below.
        /// </summary>
        void Awake()
        {
            EM.StartListening(LoseEventTypes.Lose, FullReset);
            EM.StartListening(MagicEventTypes.StartRenewal, OnRenewal);
            EM.StartListening(MagicEventTypes.StartInterval, OnStartInterval);
            EM.StartListening(MagicEventTypes.StartWarning, OnStartWarning);
            EM.StartListening(MagicEventTypes.StopWarning, OnStopWarning);
            EM.StartListening(MagicEventTypes.ResetProcessors, OnResetProcessors);
            EM.StartListening(MagicEventTypes.ResetSelectedProcessor, OnResetSelectedProcessor);
            EM.StartListening(MagicEventTypes.StartUsing, OnStartUsing);

            EM.StartListening(EventTypes.UpdateResolution, OnUpdateResolution);
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            EM.StopListening(LoseEventTypes.Lose, FullReset);
            EM.StopListening(MagicEventTypes.StartRenewal, OnRenewal);
            EM.StopListening(MagicEventTypes.StartInterval, OnStartInterval);
            EM.StopListening(MagicEventTypes.StartWarning, OnStartWarning);
            EM.StopListening(MagicEventTypes.StopWarning, OnStopWarning);
            EM.StopListening(MagicEventTypes.ResetProcessors, OnResetProcessors);
            EM.StopListening(MagicEventTypes.ResetSelectedProcessor, OnResetSelectedProcessor);
            EM.StopListening(MagicEventTypes.StartUsing, OnStartUsing);

            EM.StopListening(EventTypes.UpdateResolution, OnUpdateResolution);
        }

        void UpdateProgressBar(float progress)
        {
            progressBar.Value = MAX_PROGRESS_BAR_VALUE * progress;
        }

        void OnUpdateResolution()
        {
            for (int i = 0; i < magicUIAbilities.Count; i++)
                magicUIAbilities[i].ChangeTooltipPos(tooltipPoint.position);
        }

        void OnStartInterval(object data)
        {
            gameObject.SetActive(true);
            // The event's data is the interval length, cast to float. UpdateProgressBar receives
            // the progress on each tick.
            TimeManager.PutTimeAction((float)data, UpdateProgressBar);
        }

        void OnRenewal(object data)
        {
            EM.Trigger(EventTypes.MagicRenewal);
            var interval = (MagicInterval)data;
            // Slots and ids are paired by index. With three slots and two ids, the third slot
            // keeps its previous state, and any ids past the last slot are dropped.
            for (int i = 0; i < magicUIAbilities.Count; i++)
            {
                if (i < interval.magicIds.Count)
                    magicUIAbilities[i].Show(interval.magicIds[i], tooltipPoint.position, OnProcessorSelected);
            }
            gameObject.SetActive(true);
        }

        void OnProcessorSelected(MagicUIProcessorSelector selector)
        {
            // ProcessorSelected is raised before the selection is stored, so listeners cannot see
            // selectedAbility yet.
            EM.Trigger(EventTypes.MagicSelected);
            // Any warning being shown is stopped as soon as a magic is chosen.
            OnStopWarning();
            EM.Trigger(MagicEventTypes.ProcessorSelected, selector.MagicId);
            // A magic with time 0 acts at once, so nothing stays selected and every ready slot
            // closes. Otherwise the chosen slot is kept and shown, and the rest close.
            if (selector.Time != 0)
            {
                selectedAbility = selector;
                ShowSelectedMagic();
                ClearMagicsWithoutSelected();
            }
            else
            {
                OnResetProcessors();
            }
        }

        void OnResetSelectedProcessor()
        {
            // Only a slot with nonzero time is reset and animated back; afterwards selectedAbility
            // is null.
            if (selectedAbility != null && selectedAbility.Time != 0)
            {
                selectedAbility.OnReset();
                HideSelectedMagic();
            }
        }

        void OnResetProcessors()
        {
            for (int i = 0; i < magicUIAbilities.Count; i++)
            {
                if (magicUIAbilities[i].isReady)
                    magicUIAbilities[i].OnReset();
            }
        }

        void OnStartUsing(object data)
        {
            // The fill is set to 1 - (0.1 + 0.8 * p). At p 0 it is 0.9, at 0.5 it is 0.5, and at 1
            // it is 0.1. The lambda reads selectedAbility on each tick, so it follows whichever
            // slot is selected at that moment.
            TimeManager.PutTimeAction(((MagicData)data).Time,
                (float p) => selectedAbility.SetProgress(1 - (MIN_ABILITY_PROGRESS_BAR_VALUE + (MAX_ABILITY_PROGRESS_BAR_VALUE - MIN_ABILITY_PROGRESS_BAR_VALUE) * p)), null);
        }

        void FullReset()
        {
            // Unlike HideSelectedMagic, this restores the slot at once without animation. The loop
            // below then empties every slot's fill and closes it.
            if (selectedAbility != null)
            {
                selectedAbility.OnReset();
                var tr = selectedAbility.GetComponent<RectTransform>();
                tr.localScale = selectedStartScale;
                tr.anchoredPosition = selectedStartPosition;
                selectedAbility.transform.parent = magicAbilitiesTr;
                selectedAbility = null;
            }

            for (int i = 0; i < magicUIAbilities.Count; i++)
                magicUIAbilities[i].OnFullReset();
        }

        public void ClearMagicsWithoutSelected()
        {
            for (int i = 0; i < magicUIAbilities.Count; i++)
            {
                // The selected slot is skipped so it stays shown while the others close.
                if (magicUIAbilities[i].isReady && magicUIAbilities[i] != selectedAbility)
                    magicUIAbilities[i].OnReset();
            }
        }

        void ShowSelectedMagic()
        {
            // Reparenting comes first so the saved start scale and position are read in the
            // selected area's space. That is the same space as the targets used below and by
            // HideSelectedMagic.
            selectedAbility.transform.parent = selectedAbilityTr;

            var tr = selectedAbility.GetComponent<RectTransform>();
            selectedStartScale = tr.localScale;
            selectedStartPosition = tr.anchoredPosition;

            // Moves and scales the slot toward the target over a duration of 1, then snaps to the
            // exact target when done.
            TimeManager.PutTimeAction(1,
                (float p) => {
                    tr.anchoredPosition = Vector2.Lerp(selectedStartPosition, selectedAbilityTargetPos, p);
                    tr.localScale = Vector2.Lerp(selectedStartScale, selectedAbilityTargetSize, p);
                },
                () => {
                    tr.localScale = selectedAbilityTargetSize;
                    tr.anchoredPosition = selectedAbilityTargetPos;
                });
        }

        void HideSelectedMagic()
        {
            // The hidden ability and its start are kept here, since a selection made during the
            // animation replaces the fields.
            var hidden = selectedAbility;
            var startScale = selectedStartScale;
            var startPosition = selectedStartPosition;
            selectedAbility = null;
            var tr = hidden.GetComponent<RectTransform>();

            TimeManager.PutTimeAction(1,
                (float p) => {
                    tr.anchoredPosition = Vector2.Lerp(selectedAbilityTargetPos, startPosition, p);
                    tr.localScale = Vector2.Lerp(selectedAbilityTargetSize, startScale, p);
                },
                () => {
                    // The same ability selected again stays shown, and returns to its own start later.
                    if (selectedAbility == hidden)
                    {
                        selectedStartScale = startScale;
                        selectedStartPosition = startPosition;
                        return;
                    }
                    tr.localScale = startScale;
                    tr.anchoredPosition = startPosition;
                    hidden.transform.parent = magicAbilitiesTr;
                });
        }

        void OnStartWarning()
        {
            // The trigger names must match parameters on the warning animator.
            magicWarningAnimator.SetTrigger("StartWarning");
        }

        void OnStopWarning()
        {
            magicWarningAnimator.SetTrigger("StopWarning");
        }
    }
}
