/*
 * Places a box of a given size near an anchor point in canvas coordinates, whose origin is the
 * canvas centre. It keeps the box inside the canvas edges and shifts it away from orbit
 * restrictions.
 */
using UnityEngine;

namespace ElveTro.Common.UI
{
	public class UIOrbitPositionHelper
	{
		public static Vector2 GetPosition(Vector2 relativePos,
			Vector2 offsetPos,
			Vector2 size)
		{
			var uiCanvasSize = UIManager.CanvasTransform.sizeDelta;
			var isRight = offsetPos.x + size.x / 2f > uiCanvasSize.x / 2;
			var isUp = offsetPos.y + size.y > uiCanvasSize.y / 2;
			var isLeft = offsetPos.x - size.x/2f < - uiCanvasSize.x / 2;
			var isDown = offsetPos.y - size.y/2f < - uiCanvasSize.y / 2;
			// Without corrections the result is offsetPos raised by half the box height, because
			// relativePos cancels out in the return.
			var resultPos = offsetPos - relativePos + new Vector2(0, size.y / 2);

			// For example, canvas width 1000, offsetPos.x -480 and size.x 100 give a left edge of
			// -530, so x moves by +30 and the left edge lands on -500.
			if (isLeft)
				resultPos.x -= uiCanvasSize.x / 2 + offsetPos.x - size.x / 2;
			
			if(isRight)
				resultPos.x -= offsetPos.x - uiCanvasSize.x / 2 + size.x / 2;

			if (isUp || isDown)
				resultPos.y = -resultPos.y;

			var correct = UIManager.OrbitRestrictions.GetCorrectByRestrictions(relativePos + resultPos, size);
			
			resultPos.x += correct.x;
			
			if (!isUp && !isDown && correct.y != 0)
				resultPos.y = -resultPos.y;
			else 
				resultPos.y += correct.y;

			return relativePos + resultPos;
		}

		public static Vector2 ViewportToCanvasPos(Vector2 viewPos)
		{
			// Viewport 0..1 maps to -size/2..size/2, so with width 1920 an x of 0.75 gives 480.
			return new Vector2(
				viewPos.x * UIManager.CanvasTransform.sizeDelta.x - UIManager.CanvasTransform.sizeDelta.x * .5f,
				viewPos.y * UIManager.CanvasTransform.sizeDelta.y - UIManager.CanvasTransform.sizeDelta.y * .5f);
		}

		public static Vector2 ScreenToCanvasPos(Vector2 screenPos)
		{
			var viewPos = Camera.main.ScreenToViewportPoint(screenPos);
			return ViewportToCanvasPos(viewPos);
		}
	}
}
