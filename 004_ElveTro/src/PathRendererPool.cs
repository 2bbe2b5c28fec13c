/*
 * Draws a waypoint path with pooled curved lines and fades it out after a delay. Render splits the
 * path at WaypointConnector entries into visible segments and draws each one with the next pooled
 * renderer. It then waits one second, fades all lines over one second and clears them. Each Render
 * starts with ResetRender, so a new path replaces the old one and cancels its pending fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.PathFind;

public class PathRendererPool : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static method reaches the pool through it, so a PathRendererPool must be
    /// awake before Render or ResetRender runs.
    /// </summary>
    private static PathRendererPool _instance;

    [SerializeField] private CurvedLineRenderer lineRendererPrefab;
    private List<CurvedLineRenderer> renderersPool = new List<CurvedLineRenderer>();

    private const float PATH_DRAW_TIMEOUT = 1f;
    private const float PATH_HIDE_DURATION = 1f;
    
    /// <summary>
    /// Holds whichever timer stage is pending, first the delay and then the fade, so ResetRender
    /// can cancel either.
    /// </summary>
    private static TimeActionAlterable drawPathTimeAction;
    
    private void Awake()
    {
        _instance = this;
    }

    public static void Render(Waypoint[] waypoints)
    {
        ResetRender();
        bool isBlockedPath = false;
        int waypointArrayStartIndex = 0;
        int indexOfRender = 0;
        bool containInvalidWaypoint = false;

        for (int i = 0; i < waypoints.Length; i++)
        {
            // Connectors come in pairs: the first ends a segment and the second starts the next
            // one. For example, with [A, B, C1, D, C2, E], [A, B] is drawn at index 0, D is
            // skipped, and [C2, E] is drawn at index 1.
            if (waypoints[i] is WaypointConnector)
            {
                if (!isBlockedPath)
                {
                    isBlockedPath = true;
                    var waypointsArray = new Waypoint[i - waypointArrayStartIndex];
                    Array.Copy(waypoints, waypointArrayStartIndex, waypointsArray, 0, i - waypointArrayStartIndex);
                    DoRender(waypointsArray, containInvalidWaypoint, indexOfRender);
                    // The blocked check runs after this segment is drawn, so only later segments
                    // are drawn with isBlocked set.
                    if (!containInvalidWaypoint)
                    {
                        if (waypointsArray.Any(x => x.IsBlocked))
                        {
                            containInvalidWaypoint = true;
                        }
                    }

                    ++indexOfRender;
                }
                else
                {
                    isBlockedPath = false;
                    waypointArrayStartIndex = i;
                }
            }
        }

        // Draws the tail from the last reopening connector, or from the start if there is none, to
        // the end.
        var waypointsArr = new Waypoint[waypoints.Length - waypointArrayStartIndex];
        Array.Copy(waypoints, waypointArrayStartIndex, waypointsArr, 0, waypoints.Length - waypointArrayStartIndex);
        DoRender(waypointsArr, containInvalidWaypoint, indexOfRender);
        
        drawPathTimeAction = TimeManager.PutTimeActionAlterable(PATH_DRAW_TIMEOUT, () =>
        {
            drawPathTimeAction = TimeManager.PutTimeActionAlterable(PATH_HIDE_DURATION, (p) =>
                {
                    foreach (CurvedLineRenderer renderer in _instance.renderersPool)
                    {
                        renderer.SetAlpha((1f - p));
                        
                    }
                },
                () =>
                {
                    foreach (CurvedLineRenderer renderer in _instance.renderersPool)
                    {
                        renderer.line.positionCount = 0;
                    }
                });
        });
        
    }

    private static void DoRender(Waypoint[] waypoints, bool isBlocked, int indexOfRender)
    {
        var blokedWayIndex = 0;
        if (!isBlocked)
        {
            // FindIndex gives -1 when nothing is blocked. Segments after a blocked one pass 0.
            blokedWayIndex = Array.FindIndex(waypoints, x => x.IsBlocked);
        }

        // The pool only grows, by at most one renderer per segment index.
        if (indexOfRender >= _instance.renderersPool.Count)
        {
            var rend = Instantiate(_instance.lineRendererPrefab, _instance.transform);
            rend.InitLine();
            _instance.renderersPool.Add(rend);
        }

        // Waypoints are drawn at a fixed z of 3.5.
        _instance.renderersPool[indexOfRender].GenerateLine(waypoints.Select(x => new Vector3(x.Position.x, x.Position.y, 3.5f)).ToArray(),
            blokedWayIndex);
    }

    public static void ResetRender()
    {
        if (drawPathTimeAction != null)
        {
            drawPathTimeAction.Cancel();
        }

        foreach (CurvedLineRenderer renderer in  _instance.renderersPool)
        {
            renderer.SetAlpha(0f);
            renderer.line.positionCount = 0;
        }
    }
}
