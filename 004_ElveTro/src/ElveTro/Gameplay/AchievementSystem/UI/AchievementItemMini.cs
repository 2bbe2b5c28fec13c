/*
 * A UI achievement icon with a text tooltip. Load sets the sprite and tooltip text. Pointer enter
 * shows the text 30 units above the icon's rect position, and pointer exit force-closes the text
 * tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElveTro.UI;

namespace ElveTro.Gameplay.AchievementSystem.UI
{
	public class AchievementItemMini : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
		[SerializeField]
		Image icon;

		string tooltip;


		public void Load(Sprite icon, string tooltip)
        {
			this.icon.sprite = icon;
			this.tooltip = tooltip;
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			// Center and offset use the same point, 30 units above the rect's position.
			var pos = GetComponent<RectTransform>().position + new Vector3(0, 30);
			TooltipText.ShowByScreen(new TooltipText.Data
			{
				tooltip = tooltip,
				transformData = new TooltipTransformData
				{
					centerPosition = pos,
					offsetPosition = pos
				}
			});
		}


		public void OnPointerExit(PointerEventData eventData)
		{
			Tooltip<TooltipText>.ForceDeactivate();
		}
    }
}
