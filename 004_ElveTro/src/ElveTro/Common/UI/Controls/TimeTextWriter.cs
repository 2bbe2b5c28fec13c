/*
 * A Text label that eases a displayed seconds count toward the target from SetSeconds. It formats
 * each step with SecondsToFormat and calls the completion callback once it snaps onto the target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Extensions;

namespace ElveTro.Common.UI.Controls
{
    [RequireComponent(typeof(Text))]
    public class TimeTextWriter : UpdateBehaviour
    {
        [SerializeField] private float speed;

        private Text text;
        private int targetSeconds;
        private Action completeAction;
        private float lerpSeconds;

        void Awake()
        {
            text = GetComponent<Text>();
        }

        /// <summary>
        /// The animation continues from the value currently shown and does not restart at 0.
        /// Setting a target equal to the value already reached does nothing, and completeAction is
        /// not called.
        /// </summary>
        public void SetSeconds(int seconds, Action completeAction = null)
        {
            targetSeconds = seconds;
            this.completeAction = completeAction;
        }

        public override void OnUpdate(float dt)
        {
            if (lerpSeconds != targetSeconds)
            {
                // With speed 4 and dt 0.05, each tick closes 20% of the gap. Once the gap is under
                // 0.3, the value snaps to the target and the callback fires once.
                lerpSeconds = Mathf.Lerp(lerpSeconds, targetSeconds, dt * speed);
                text.text = Mathf.RoundToInt(lerpSeconds).SecondsToFormat();
                if (Mathf.Abs(targetSeconds - lerpSeconds) < 0.3f)
                {
                    lerpSeconds = targetSeconds;
                    text.text = Mathf.RoundToInt(lerpSeconds).SecondsToFormat();

                    if (completeAction != null)
                        completeAction();
                }
            }
        }
    }
}
