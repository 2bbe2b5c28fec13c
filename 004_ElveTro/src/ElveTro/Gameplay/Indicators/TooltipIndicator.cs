/*
 * Opens world-space tooltips anchored at this transform. centerPosition is the transform position,
 * and offsetPosition adds the serialized offset plus an optional vertical customOffset. The text
 * variants first close any info tooltip, while the resource variants first close any text tooltip
 * and remember callObject so Hide can close the tooltips opened for it. With hideResources set,
 * the resource Show falls back to a plain text tooltip.
 */
using UnityEngine;
using ElveTro.UI;

namespace ElveTro.Gameplay.Indicators
{
    public class TooltipIndicator : MonoBehaviour
    {
        /// <summary>
        /// Only the resource variants set this; the text-only Show overloads leave it as it was.
        /// </summary>
        private GameObject currentCallObject;

        [SerializeField] private Vector2 offset;
        [SerializeField] private bool hideResources;

        
        public void Show(string text)
        {
            Tooltip<TooltipInfo>.ForceDeactivate();
           // For example, with position (2,3) and offset (0,1), the tooltip centres on (2,3) and
           // is placed at (2,4).
           TooltipText.ShowByWorld(new TooltipText.Data{tooltip = text, transformData = new TooltipTransformData{centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset}});
        }
        public void Show(float customOffset, string text)
        {
            Tooltip<TooltipInfo>.ForceDeactivate();
            var customOff = new Vector2();
            // customOffset shifts only y: with offset (0,1) and customOffset 0.5, the total added
            // is (0,1.5).
            customOff.x = 0; customOff.y = customOffset;
            TooltipText.ShowByWorld(new TooltipText.Data { tooltip = text, transformData = new TooltipTransformData { centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset + customOff } });
        }
        public void Show(string tooltip, GameObject callObject, ObjectResources takes = null, ObjectResources gives = null, bool isMissing = false)
        {
            Tooltip<TooltipText>.ForceDeactivate();
            currentCallObject = callObject;
            // With hideResources set, takes, gives and isMissing are ignored and only the text is
            // shown.
            if (!hideResources)
            {
                var data = new TooltipInfo.Data { tooltip = tooltip, callObject = callObject, takeResources = takes, givesResources = gives, transformData = new TooltipTransformData { centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset } };
                if (isMissing)
                    TooltipInfo.ShowMissingByWorld(data);
                else
                    TooltipInfo.ShowByWorld(data);
            }
            else
            {
                // The info tooltip is closed here as well, so neither kind is left open when the
                // text tooltip appears.
                Tooltip<TooltipInfo>.ForceDeactivate();
                TooltipText.ShowByWorld(new TooltipText.Data { tooltip = tooltip, transformData = new TooltipTransformData { centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset } });
            }
        }
        public void Hide()
        {
            // The info and radial tooltips are closed by the remembered callObject, and any text
            // tooltip is closed unconditionally.
            TooltipInfo.Deactivate(currentCallObject);
            Tooltip<TooltipText>.ForceDeactivate();
            TooltipInfoRadialWithoutText.Deactivate(currentCallObject);
        }

        public void ShowWithoutText(string tooltip, GameObject callObject, ObjectResources takes = null, ObjectResources gives = null, bool isMissing = false)
        {
            // The radial variant ignores hideResources and always shows the resource data.
            Tooltip<TooltipText>.ForceDeactivate();
            currentCallObject = callObject;
            
            var data = new TooltipInfoRadialWithoutText.Data { tooltip = tooltip, callObject = callObject, takeResources = takes, givesResources = gives, transformData = new TooltipTransformData { centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset } };
            if (isMissing)
                TooltipInfoRadialWithoutText.ShowMissingByWorld(data);
            else
                TooltipInfoRadialWithoutText.ShowByWorld(data);
            
        }

        public void ShowWithoutText(float customOffset, string tooltip, GameObject callObject, ObjectResources takes = null, ObjectResources gives = null, bool isMissing = false)
        {
            Tooltip<TooltipText>.ForceDeactivate();
            var customOff = new Vector2();
            // As in Show(float, string), only the y offset is shifted.
            customOff.x = 0; customOff.y = customOffset;
            currentCallObject = callObject;
            
            var data = new TooltipInfoRadialWithoutText.Data { tooltip = tooltip, callObject = callObject, takeResources = takes, givesResources = gives, transformData = new TooltipTransformData { centerPosition = (Vector2)transform.position, offsetPosition = (Vector2)transform.position + offset + customOff } };
            if (isMissing)
                TooltipInfoRadialWithoutText.ShowMissingByWorld(data);
            else
                TooltipInfoRadialWithoutText.ShowByWorld(data);
        }
    }
}
