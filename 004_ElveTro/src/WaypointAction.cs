/*
 * Base for waypoint components with a handler for each direction a WayAgent travels.
 */
using UnityEngine;
using ElveTro.PathFind;

public abstract class WaypointAction : MonoBehaviour
{
	public abstract void OnAction(WayAgent agent);
	public abstract void OnActionBackward(WayAgent agent);
}
