/*
 * While enabled, adds one to the blocker count of the waypoint nearest to this object's position
 * plus anchorPos, and adds itself to that waypoint's blockers. It also exposes the waypoints it
 * can be approached from.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.PathFind;

public class PathApproaches : MonoBehaviour
{
    [SerializeField] private Vector3 anchorPos;
    
    [SerializeField, ReadOnlyInInspector] 
    private Waypoint blockedWaypoint;
    public Waypoint BlockedWaypoint => blockedWaypoint;

    [SerializeField] 
    private List<Waypoint> approaches;
    public List<Waypoint> Approaches => approaches;

    public Vector3 AnchorPos
    {
        get => anchorPos;
    }
    
    private void Reset()
    {
        anchorPos = Vector3.zero;
    }

    private void OnEnable()
    {
        // The nearest waypoint is looked up only while none is stored. If no approaches were set,
        // the waypoint's own Neighbors list is used, as the same list instance.
        if (BlockedWaypoint == null)
        {
            blockedWaypoint = PathFinder.GetNearestWaypoint(transform.position + anchorPos);
            if (approaches == null || approaches.Count == 0)
            {
                approaches = BlockedWaypoint.Neighbors;
            }
            
        }

        if (BlockedWaypoint != null)
        {
            BlockedWaypoint.countBlockers++;
            blockedWaypoint.blockers.Add(this);
        }
    }

    private void OnDisable()
    {
        if (BlockedWaypoint != null)
        {
            // Disabling gives back the count taken in OnEnable.
            BlockedWaypoint.countBlockers--;
        }
    }
}
