/*
 * Scales a WayAgent in only one travel direction, chosen by isBackward. The target x and y are the
 * agent's current local scale times scaleMultiplier, passed to SetScale with speedMultiplier. For
 * example, a scale of (2, 2) with a multiplier of (0.5, 1) gives (1, 2).
 */
using UnityEngine;
using ElveTro.PathFind;

public class WayAgentScaleFilter : WaypointAction
{
	[SerializeField] private Vector2 scaleMultiplier = Vector2.one;
	[SerializeField] private float speedMultiplier = 1f;
	[SerializeField] private bool isBackward;
	
	public override void OnAction(WayAgent agent)
	{
		if(!isBackward)
			DoAction(agent);
	}
	
	public override void OnActionBackward(WayAgent agent)
	{
		if(isBackward)
			DoAction(agent);
	}

	private void DoAction(WayAgent agent)
	{
		Vector3 currentScale = agent.transform.localScale;
		var newScale = new Vector2(currentScale.x * scaleMultiplier.x, currentScale.y * scaleMultiplier.y);
		agent.SetScale(newScale, speedMultiplier);
	}
}
