/*
 * Plain text tooltip held as the single _instance. Each static Show call prepares the base
 * tooltip, sets the text, resizes the panel to fit it with the margin, then places it by world or
 * screen position.
 */
using SYROVIO.Common;
using UnityEngine;
using ElveTro.Common;
using UnityEngine.UI;

namespace ElveTro.UI
{
	public class TooltipText : Tooltip<TooltipText>
	{
		public struct Data
		{
			public string tooltip;
			public TooltipTransformData transformData;
		}

		[SerializeField] private UITextSizeFilter textSizeFilter;
		[SerializeField] private Text toolTip;
		[SerializeField] private Vector2 margin;

		private void PrepareTooltipData(string tooltip)
		{
			// The text is set before resizing because the size is measured from it.
			toolTip.text = tooltip;
			TooltipHelper.UpdateSizeByText(m_Transform, textSizeFilter, toolTip.text, margin);
		}
		public static void ShowByWorld(Data data)
		{
			_instance.PrepareTooltip();
			_instance.PrepareTooltipData(data.tooltip);
			_instance._ShowByWorld(data.transformData);
		}
		public static void ShowByScreen(Data data)
		{
			_instance.PrepareTooltip();
			_instance.PrepareTooltipData(data.tooltip);
			_instance._ShowByScreen(data.transformData);
		}

		public static string GetTooltipText() { return _instance.toolTip.text; }

		public static bool IsTooltipActive() { return _instance.gameObject.activeSelf; }
	}
}
