/*
 * Positions and sizes tooltip RectTransforms. Screen-space or world-space points are converted to
 * viewport coordinates through the main camera and then to canvas coordinates. The anchored
 * variant places the rect from the converted center and offset together with the rect's current
 * size. The size helper fills the text filter and sets the rect from the measured text.
 */
using UnityEngine;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
	public static class TooltipHelper
	{
		public static void TransformByScreen(this RectTransform transform, TooltipTransformData data)
		{
			data = ScreenToCanvasPositions(data);
			transform.TransformByAnchored(data);
		}

		public static void TransformByWorld(this RectTransform transform, TooltipTransformData data)
		{
			data = WorldToCanvasPositions(data);
			transform.TransformByAnchored(data);
		}

		public static void TransformByAnchored(this RectTransform transform, TooltipTransformData data)
		{
			// sizeDelta is read at placement time, so UpdateSizeByText should run before
			// positioning for the new size to affect the orbit position.
			Vector2 size = transform.sizeDelta;
			transform.anchoredPosition = UIOrbitPositionHelper.GetPosition(data.centerPosition, data.offsetPosition, size);
		}

		public static void UpdateSizeByText(this RectTransform transform, UITextSizeFilter textSizeFilter, string tooltip, Vector2 margin, float minWidth = 0f)
		{
			var newSize = textSizeFilter.ApplyTextWithResize(tooltip);
			//
			// Делим на 2, потому как размер текста при установке UITextSizeFilter.ApplyTextWithResize умножается на 2 !
			// Это баг но он не воспроизводится в юнит тестах. Поэтому править не имеет смысла.
			// Компенсирую костылем.
			//
			float localWidth = newSize.x * 0.5f;
			// Example: a measured width of 100 becomes 50; with minWidth 80 the width is raised to
			// 80, and margin.x is then added.
			if (localWidth < minWidth)
			{
				localWidth = minWidth;
			}

			transform.sizeDelta = new Vector2(
					localWidth + margin.x,
					newSize.y * 0.5f + margin.y);
		}

		private static TooltipTransformData WorldToCanvasPositions(TooltipTransformData data)
		{
			// Both conversions use Camera.main, so a main camera must exist when this runs.
			var centerViewPosition = Camera.main.WorldToViewportPoint(data.centerPosition);
			var offsetViewPosition = Camera.main.WorldToViewportPoint(data.offsetPosition);
			data.centerPosition = UIOrbitPositionHelper.ViewportToCanvasPos(centerViewPosition);
			data.offsetPosition = UIOrbitPositionHelper.ViewportToCanvasPos(offsetViewPosition);
			return data;
		}

		private static TooltipTransformData ScreenToCanvasPositions(TooltipTransformData data)
		{
			var centerViewPosition = Camera.main.ScreenToViewportPoint(data.centerPosition);
			var offsetViewPosition = Camera.main.ScreenToViewportPoint(data.offsetPosition);
			data.centerPosition = UIOrbitPositionHelper.ViewportToCanvasPos(centerViewPosition);
			data.offsetPosition = UIOrbitPositionHelper.ViewportToCanvasPos(offsetViewPosition);
			return data;
		}
	}
}
