/*
 * Shows an IntWriter value as a bar whose RectTransform width eases toward value/max of the width
 * it had at Awake. Each OnUpdate call moves lerpValue toward targetValue and resizes the bar, and
 * the completion action runs when it snaps to the target.
 */
using UnityEngine;

namespace ElveTro.Common.UI.Controls
{
    [RequireComponent(typeof(RectTransform))]
    public class IntProgressBarRectWriter : IntWriter
    {
        [SerializeField]
        private float speed;
        private RectTransform imgTr;
        private float startWidth;

        private void Awake()
        {
            imgTr = GetComponent<RectTransform>();
            // This starting width is the full-bar width, and every later width is a fraction of
            // it.
            startWidth = imgTr.sizeDelta.x;
        }

        public override void SetValue(int value, System.Action completeAction = null)
        {
            base.SetValue(value, completeAction);

            if (imgTr != null)
            {
                // Both overloads drop the width to zero. OnUpdate resizes the bar again only while
                // lerpValue differs from targetValue.
                imgTr.sizeDelta = new Vector2(0, imgTr.sizeDelta.y);
            }
        }

        public override void SetValue(int value, int max, System.Action completeAction = null)
        {
            base.SetValue(value, max, completeAction);

            if (imgTr != null)
            {
                imgTr.sizeDelta = new Vector2(0, imgTr.sizeDelta.y);
            }
        }

        public override void OnUpdate(float dt)
        {
            if (imgTr == null)
                return;

            if (lerpValue != targetValue)
            {
                // Mathf.Lerp clamps its factor to 0..1. With speed 5 and dt 0.02 the value covers
                // 10% of the gap, so 0 toward 10 gives 1, and with maxValue 20 and startWidth 200
                // the width becomes 10.
                lerpValue = Mathf.Lerp(lerpValue, targetValue, dt * speed);

                // Within 0.1 of the target the value snaps to it, so later calls skip the block
                // and completeAction runs once.
                if (Mathf.Abs(targetValue - lerpValue) < 0.1f)
                {
                    lerpValue = targetValue;

                    if (maxValue != 0)
                    {
                        imgTr.sizeDelta = new Vector2(lerpValue / maxValue * startWidth, imgTr.sizeDelta.y);
                    }
                    else
                    {
                        imgTr.sizeDelta = new Vector2(startWidth, imgTr.sizeDelta.y);
                    }

                    if (completeAction != null)
                        completeAction();
                }
                else
                {
                    if (maxValue != 0)
                    {
                        imgTr.sizeDelta = new Vector2(lerpValue / maxValue * startWidth, imgTr.sizeDelta.y);
                    }
                    else
                    {
                        imgTr.sizeDelta = new Vector2(lerpValue / targetValue * startWidth, imgTr.sizeDelta.y);
                    }
                }
            }
        }
    }
}
