/*
 * Shows an achievement tooltip with icon, name, description and an optional collect line, fading
 * it in through a CanvasGroup. Callers fill a Data value and call ShowByWorld or ShowByScreen;
 * both share BeforeShow for content and fade and differ only in the TooltipHelper placement call
 * used with data.transformData. Deactivate hides the tooltip immediately, with no fade out.
 */
using ElveTro.Common;
using ElveTro.Common.UI;
using ElveTro.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Gameplay.AchievementSystem.UI
{
    public class AchievementTooltip : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Everything one show needs: the texts, the icon and the placement data for TooltipHelper.
        /// </summary>
        public struct Data
        {
            public Sprite icon;
            public string name;
            public string description;
            public string collectDescription;
            public TooltipTransformData transformData;
        }

        [SerializeField] Image iconImage;
        [SerializeField] Text textName;
        [SerializeField] Text textDescription;
        [SerializeField] Text textCollect;

        CanvasAlphaLerp alphaLerp;

        RectTransform m_Transform;

        void Awake()
        {
            // A CanvasGroup on the same object is required; Awake uses it without a null check.
            m_Transform = GetComponent<RectTransform>();
            // Starts hidden and fully transparent, so the first show fades in from zero.
            gameObject.SetActive(false);
            var canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            alphaLerp = new CanvasAlphaLerp(canvasGroup, 0.3f);
        }

        void BeforeShow(Data data)
        {
            gameObject.SetActive(true);
            if (alphaLerp != null)
            {
                // Alpha is reset to 0 before targeting 1, so every show restarts the fade, even
                // when the tooltip is already visible.
                alphaLerp.SetAlphaWithoutLerp(0f);
                alphaLerp.SetAlpha(1f);
            }


            iconImage.sprite = data.icon;
            textName.text = data.name;
            textDescription.text = data.description;
            // A null or empty collect description hides that line instead of showing an empty
            // text.
            if (string.IsNullOrEmpty(data.collectDescription))
            {
                textCollect.enabled = false;
            }
            else
            {
                textCollect.enabled = true;
                textCollect.text = data.collectDescription;
            }
        }

        public void ShowByWorld(Data data)
        {
            BeforeShow(data);
            TooltipHelper.TransformByWorld(m_Transform, data.transformData);
        }

        public void ShowByScreen(Data data)
        {
            BeforeShow(data);
            TooltipHelper.TransformByScreen(m_Transform, data.transformData);
        }

        /// <summary>
        /// Deactivation skips the fade; the next show resets alpha to 0 anyway.
        /// </summary>
        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
