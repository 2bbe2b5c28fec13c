/*
 * A Text label that counts from 0 toward a target integer. Each OnUpdate tick moves it a fraction
 * of the remaining gap with Mathf.Lerp, and it calls the completion callback once it snaps onto
 * the target. SetValue restarts the count, and the rounded number is written to the label each
 * tick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Common.UI.Controls
{
    [RequireComponent(typeof(Text))]
    public class IntTextWriter : IntWriter
    {
        /// <summary>
        /// Lerp rate per second. speed times dt is the share of the remaining gap closed each tick.
        /// </summary>
        [SerializeField] private float speed;
        private Text _text;
        /// <summary>
        /// Cached on first use. RequireComponent makes sure a Text component exists on the object.
        /// </summary>
        private Text text
        {
            get
            {
                if (_text == null)
                    _text = GetComponent<Text>();
                return _text;
            }
        }
        public override void SetValue(int value, Action completeAction = null)
        {
            base.SetValue(value, completeAction);
            if (text != null)
                text.text = (0).ToString();
        }
        public override void SetValue(int value, int max, Action completeAction = null)
        {
            base.SetValue(value, max, completeAction);
            if (text != null)
                text.text = (0).ToString();
        }
        public override void OnUpdate(float dt)
        {
            if (text == null)
                return;

            if (lerpValue != targetValue)
            {
                // Example with speed 5 and dt 0.02: each tick closes 10% of the gap, so going from
                // 0 to 100 shows 10, 19, 27 and so on. Mathf.Lerp clamps t to 1, so a large dt
                // jumps straight to the target.
                lerpValue = Mathf.Lerp(lerpValue, targetValue, dt * speed);
                // Snaps once the value is within 0.3 of the target and then invokes
                // completeAction. After that, lerpValue equals targetValue, so the callback does
                // not fire again. A target of 0 already equals the reset value, so the callback
                // never fires for it.
                if (Mathf.Abs(targetValue - lerpValue) < 0.3f)
                {
                    lerpValue = targetValue;
                    text.text = Mathf.RoundToInt(lerpValue).ToString();
                    if (completeAction != null)
                        completeAction();
                }
                else
                    text.text = Mathf.RoundToInt(lerpValue).ToString();
            }
        }
    }
}
