/*
 * A rectangular zone, read from its RectTransform's localPosition and sizeDelta, that placed boxes
 * must avoid. Orientation names the side it guards, and the extensions combine the checks and
 * corrections of all restrictions.
 */
using UnityEngine;

namespace ElveTro.Common.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class UIOrbitRestriction : MonoBehaviour, IUIController
	{
		public Orientation orientation;

		/// <summary>
		/// For Top, a box hits when it overlaps horizontally and its top edge is above the zone's
		/// bottom edge. The other sides mirror this, and None never hits.
		/// </summary>
		public bool Contains(Vector2 pos, Vector2 size)
		{
			var rectTransform = GetComponent<RectTransform>();
			var pos2 = rectTransform.localPosition;
			var size2 = rectTransform.sizeDelta;

			switch (orientation)
			{
				case Orientation.Top:
					if (ContainsInterval(pos.x, size.x, pos2.x, size2.x) &&
					    pos.y + size.y / 2 > pos2.y - size2.y / 2)
						return true;
					break;
				case Orientation.Down:
					if (ContainsInterval(pos.x, size.x, pos2.x, size2.x) &&
					    pos.y - size.y / 2 < pos2.y + size2.y / 2)
						return true;
					break;
				case Orientation.Left:
					if (ContainsInterval(pos.y, size.y, pos2.y, size2.y) &&
					    pos.x - size.x / 2 < pos2.x + size2.x / 2)
						return true;
					break;
				case Orientation.Right:
					if (ContainsInterval(pos.y, size.y, pos2.y, size2.y) &&
					    pos.x + size.x / 2 > pos2.x - size2.x / 2)
						return true;
					break;
			}

			return false;
		}

		public Vector2 GetCorrectInterval(Vector2 pos, Vector2 size)
		{
			var rectTransform = GetComponent<RectTransform>();
			var pos2 = rectTransform.localPosition;
			var size2 = rectTransform.sizeDelta;

			var x = GetCorrectInterval(pos.x, size.x, pos2.x, size2.x);
			var y = GetCorrectInterval(pos.y, size.y, pos2.y, size2.y);
			return new Vector2(x, y);
		}

		public enum Orientation
		{
			Top,
			Down,
			Left,
			Right,
			None
		}

		/// <summary>
		/// True when either edge of interval 1 lies strictly inside interval 2. An interval that
		/// covers interval 2 entirely, or only touches it, gives false.
		/// </summary>
		private static bool ContainsInterval(
			float center1,
			float size1,
			float center2,
			float size2)
		{
			return center1 + size1 / 2 > center2 - size2 / 2 && center1 + size1 / 2 < center2 + size2 / 2 ||
			       center1 - size1 / 2 > center2 - size2 / 2 && center1 - size1 / 2 < center2 + size2 / 2;
		}

		/// <summary>
		/// Returns the shift that moves the overlapping edge out of the zone. Box -5..5 against
		/// zone 4..10 returns 4 - 5 = -1. The right edge is checked first, and no overlap gives 0.
		/// </summary>
		private static float GetCorrectInterval(
			float center1,
			float size1,
			float center2,
			float size2)
		{
			if (center1 + size1 / 2 > center2 - size2 / 2 && center1 + size1 / 2 < center2 + size2 / 2)
				return center2 - size2 / 2 - (center1 + size1 / 2);
			if (center1 - size1 / 2 > center2 - size2 / 2 && center1 - size1 / 2 < center2 + size2 / 2)
				return center2 + size2 / 2 - (center1 - size1 / 2);
			return 0;
		}
	}
}
