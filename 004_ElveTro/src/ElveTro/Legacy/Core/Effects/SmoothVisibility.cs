/*
 * Fades a sprite in or out by changing its alpha, switching colliders and the GameObject along
 * with it. SetVisibility drives the fade through TimeManager.PutTimeAction and, on completion,
 * raises onEnable or onDisable and deactivates the object after a fade out. SetVisibilityCoroutine
 * uses a local coroutine instead, which only changes alpha and does not deactivate the object or
 * raise either event. Both paths share _SetVisibility for the collider and activation steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TimeManager = ElveTro.Common.Times.TimeManager;

namespace ElveTro.Legacy.Core.Effects
{
    public class SmoothVisibility : MonoBehaviour
    {
        [SerializeField] SpriteRenderer spriteRenderer;
        [SerializeField] float changeTime = 2f;
        [SerializeField] bool hideOnAwake;
        [SerializeField] UnityEngine.Events.UnityEvent onEnable;
        [SerializeField] UnityEngine.Events.UnityEvent onDisable;

        bool isVisible = true;

        void Awake()
        {
            // With hideOnAwake set, the object starts transparent and inactive until
            // SetVisibility(true) is called.
            if (hideOnAwake)
            {
                isVisible = false;
                SetAlphaValue(0);
                gameObject.SetActive(false);
            }
        }

        public void SetVisibility(bool visibility)
        {
            _SetVisibility(visibility, true);
        }

        public void SetVisibilityCoroutine(bool visibility)
        {
            _SetVisibility(visibility, false);
        }

        /// <summary>
        /// Changes only the alpha channel, keeping the sprite's colour.
        /// </summary>
        void SetAlphaValue(float alpha)
        {
            var color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }

        private void _SetVisibility(bool visibility, bool useTimeManager)
        {
            if (visibility)
            {
                // Activated first because GetComponentsInChildren skips inactive objects, so
                // colliders are found only once the object is active.
                gameObject.SetActive(true);
                var colliders = GetComponentsInChildren<Collider>();
                foreach (var item in colliders)
                {
                    item.enabled = true;
                }
                if (useTimeManager)
                {
                    // The callback's value is used directly as alpha when showing; colliders are
                    // enabled again when the fade completes.
                    TimeManager.PutTimeAction(changeTime,
                        SetAlphaValue, () =>
                        {
                            var childColliders = GetComponentsInChildren<Collider>();
                            foreach (var item in childColliders)
                            {
                                item.enabled = true;
                            }
                            onEnable?.Invoke();
                        });
                }
                else
                {
                    StartCoroutine(ChangeVisibility(changeTime, visibility));
                }
            }
            else
            {
                // Colliders are switched off at the start of a fade out, so the fading sprite
                // cannot be hit.
                var collider = GetComponentsInChildren<Collider>();
                foreach (var item in collider)
                {
                    item.enabled = false;
                }
                if (useTimeManager)
                {
                    // Here the value is used as 1 minus alpha, and the object is deactivated only
                    // when the fade completes.
                    TimeManager.PutTimeAction(changeTime,
                    p => SetAlphaValue(1 - p), () =>
                    {
                        gameObject.SetActive(false);
                        onDisable?.Invoke();
                    });
                }
                else
                {
                    StartCoroutine(ChangeVisibility(changeTime, visibility));
                }
            }
        }

        IEnumerator ChangeVisibility(float time, bool visibility)
        {
            // Each step waits 0.01 seconds but at least one frame, so at low frame rates the fade
            // lasts longer than changeTime.
            while (time > 0)
            {
                yield return new WaitForSeconds(0.01f);
                time -= 0.01f;
                // With changeTime 1, after 30 steps time is about 0.7, giving alpha 0.3 when
                // showing and 0.7 when hiding.
                SetAlphaValue(visibility ? 1 - time : time);
            }
        }
    }
}
