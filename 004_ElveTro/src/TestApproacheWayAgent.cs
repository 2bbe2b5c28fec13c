using UnityEngine;

/// <summary>
/// Editor test agent that shows one of eight direction frames.
/// </summary>
public class TestApproacheWayAgent : MonoBehaviour
{
	[SerializeField] private SpriteRenderer skin;
	[SerializeField] private Sprite[] frames;

	public void SetDirection(Vector2 direction)
	{
		int index = GetIndexByDirection(direction);
		skin.sprite = frames[index];
	}
	
	private int GetIndexByDirection(Vector2 direction)
	{
		//(x=1, y=-1) - 0, (x=0, y=-1) - 1, (x=-1, y=-1) - 2, (x=-1, y=0) - 3, (x=-1, y=1) - 4, (x=0, y=1) - 5, (x=1, y=1) - 6, (x=1, y=0) - 7
		float x = -direction.x;
		float y = direction.y;

		if (x == 1 && y == -1) return 0;
		if (x == 0 && y == -1) return 1;
		if (x == -1 && y == -1) return 2;
		if (x == -1 && y == 0) return 3;
		if (x == -1 && y == 1) return 4;
		if (x == 0 && y == 1) return 5;
		if (x == 1 && y == 1) return 6;
		// Matching uses exact equality, so any non-unit or diagonal-fraction direction falls
		// through to frame 7.
		return 7;
	}
}
