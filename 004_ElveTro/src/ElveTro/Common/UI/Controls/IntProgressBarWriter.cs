/*
 * Uses the same easing as the rect writer, but on an Image's fillAmount. SetValue empties the
 * fill, then each OnUpdate moves lerpValue toward targetValue and shows lerpValue/maxValue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Common.UI.Controls
{
    [RequireComponent(typeof(Image))]
    public class IntProgressBarWriter : IntWriter
    {
        [SerializeField]
        private float speed;
        private Image img;

        private void Awake()
        {
            img = GetComponent<Image>();
        }

        public override void SetValue(int value, System.Action completeAction = null)
        {
            base.SetValue(value, completeAction);

            if (img != null)
            {
                img.fillAmount = 0;
            }
        }

        public override void SetValue(int value, int max, System.Action completeAction = null)
        {
            base.SetValue(value, max, completeAction);

            if(img != null)
            {
                img.fillAmount = 0;
            }
        }

        public override void OnUpdate(float dt)
        {
            if (img == null)
                return;

            if (lerpValue != targetValue)
            {
                // For example, speed 4 and dt 0.05 give a factor of 0.2, so lerpValue 0 heading
                // toward 50 becomes 10, and with maxValue 100 the fill is 0.1.
                lerpValue = Mathf.Lerp(lerpValue, targetValue, dt * speed);

                // Snapping at a gap under 0.1 ends the easing and fires completeAction once. With
                // maxValue 0 the bar is then shown full.
                if (Mathf.Abs(targetValue - lerpValue) < 0.1f)
                {
                    lerpValue = targetValue;

                    if(maxValue != 0)
                    {
                        img.fillAmount = lerpValue / maxValue;
                    } else
                    {
                        img.fillAmount = 1;
                    }

                    if (completeAction != null)
                        completeAction();
                }
                else
                {
                    img.fillAmount = 1;

                    if (maxValue != 0)
                    {
                        img.fillAmount = lerpValue / maxValue;
                    } else
                    {
                        // With no maximum, the fill shows progress toward the target itself.
                        img.fillAmount = lerpValue / targetValue;
                    }
                }
            }
        }
    }
}
