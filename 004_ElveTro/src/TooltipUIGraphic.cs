/*
 * Pointer events drive the shared TooltipText: entering builds its data from the current tag,
 * which SetTooltipTag can replace at any time, and leaving closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ElveTro.UI;

/// <summary>
/// Text tooltip over a UI graphic: shows the localized tag on hover unless disabled.
/// </summary>
public class TooltipUIGraphic : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool disabled;
    [SerializeField] private string tooltipTag;

    public void SetTooltipTag(string localizationTag)
    {
        tooltipTag = localizationTag;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (disabled)
            return;
        var pos = transform.position;
        TooltipText.ShowByScreen(new TooltipText.Data
        {
            tooltip = Localization.Get(tooltipTag),
            transformData = new TooltipTransformData { centerPosition = pos, offsetPosition = pos }
        });
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // This runs even when disabled is set, so a tooltip opened before that still closes.
        TooltipText.ForceDeactivate();
    }
}
