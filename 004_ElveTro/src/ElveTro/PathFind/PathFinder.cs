/*
 * Finds routes across the scene's waypoint graph with an A*-style search over
 * WaypointMap.AllWaypoints. The search keeps its G, H, open and closed state on the Waypoint
 * objects themselves, so each search resets every waypoint first and must finish before another
 * starts. Edges are the ordinary neighbor links, priced by distance with a heavy penalty for
 * entering blocked waypoints, plus near-free hops between connectors that share a connectorId. The
 * public overloads choose a start waypoint nearest the agent and one or more goal waypoints, then
 * return a PathResult holding the path, its cost and the target position.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ElveTro.PathFind
{
    public sealed class PathFinder
    {
        private PathFinder() { }

        /// <summary>
        /// Linear scan over every waypoint that skips null entries. Returns null when there are no
        /// non-null waypoints. Ties keep the earlier waypoint because the comparison is strict.
        /// </summary>
        public static Waypoint GetNearestWaypoint(Vector2 targetPosition)
        {
            Waypoint nearest = null;
            var minDistance = Mathf.Infinity;

            for (var i = 0; i < WaypointMap.AllWaypoints.Count; i++)
            {
                if (WaypointMap.AllWaypoints[i] != null)
                {
                    var distance = Vector2.Distance(WaypointMap.AllWaypoints[i].Position, targetPosition);

                    if (distance < minDistance)
                    {
                        nearest = WaypointMap.AllWaypoints[i];
                        minDistance = distance;
                    }
                }
            }


            return nearest;
        }

        /// <summary>
        /// Collects every waypoint within 0.2 units of the position. If none is that close, falls
        /// back to the single nearest waypoint, or an empty list when there are no waypoints.
        /// </summary>
        public static List<Waypoint> GetNearestWaypoints(Vector2 targetPosition)
        {
            var result = new List<Waypoint>();

            foreach (var point in WaypointMap.AllWaypoints)
            {
                if(point != null && Vector2.Distance(point.Position, targetPosition)<0.2f)
                {
                    result.Add(point);
                }
            }

            if (result.Count == 0)
            {
                var waypoint = GetNearestWaypoint(targetPosition);
                result = waypoint != null ? new List<Waypoint>() { waypoint } : new List<Waypoint>();
            }

            return result;
        }

        public static PathResult GetPath(Waypoint fromWaypoint, List<Waypoint> targetWaypoints, Vector2 targetPosition)
        {
            var waypoints = WaypointMap.AllWaypoints;
            var ignoreBlocks = DebugHelperConsts.IsIgnoreBlocks;

            if (waypoints == null || waypoints.Count < 1)
            {
                throw new UnityException("Unable to generate path. Check Waypoints setup.");
            }

            // Clears search state that the previous search left on the waypoints.
            for (var i = 0; i < waypoints.Count; i++)
            {
                waypoints[i].ClearWeights();
            }

            var openListNodes = new List<Waypoint>();
            var closeListNodes = new List<Waypoint>();

            // H is the straight-line distance to targetPosition, not to a particular goal
            // waypoint.
            fromWaypoint.H = Vector2.Distance(fromWaypoint.Position, targetPosition);
            fromWaypoint.isOpenList = true;
            openListNodes.Add(fromWaypoint);

            // The huge starting length means the first goal reached always replaces it. If no goal
            // is ever reached, path stays unassigned and length stays 1000000.
            var pathResult = new PathResult{length = 1000000}; 

            while (openListNodes.Count > 0)
            {
                // Takes the open node with the lowest F, which is G + H.
                var current = FirstOptimal(openListNodes);


                // The loop stops at the first goal taken from the open list, so with several goals
                // the one with the lowest F wins. Its path comes from AStar.GetPathForNode on that
                // node.
                if (targetWaypoints.Contains(current))
                {
                    var path = AStar.GetPathForNode(current, 0, 0);

                    if (pathResult.length > current.F)
                    {
                        pathResult.length = current.F;
                        pathResult.path = path;
                    }

                    break;
                }

                openListNodes.Remove(current);

                current.isOpenList = false;
                current.isClosedList = true;

                if (current.Neighbors != null )
                {
                    foreach (var wayPoint in current.Neighbors)
                    {
                        var nodeForOpenList = ProcessNeighbor(current, wayPoint, targetPosition);

                        if (nodeForOpenList != null)
                        {
                            openListNodes.Add(nodeForOpenList);
                        }
                    }
                }

                // A connector also reaches every other connector with the same connectorId, in
                // addition to its Neighbors.
                if (current is WaypointConnector wayPointConnector)
                {
                    foreach (var connector in GetConnectors(wayPointConnector))
                    {
                        var nodeForOpenList = ProcessNeighbor(current, connector, targetPosition);

                        if (nodeForOpenList != null)
                        {
                            openListNodes.Add(nodeForOpenList);
                        }
                    }
                }
            }

            return pathResult;
        }

        /// <summary>
        /// Lazily yields the other connectors sharing the id, checking every connector in the
        /// scene.
        /// </summary>
        static IEnumerable<Waypoint> GetConnectors(WaypointConnector currentNode)
        {
            foreach (var node in WaypointMap.WaypointConnectors)
            {
                if (node.connectorId == currentNode.connectorId && node != currentNode)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Returns the neighbor only when it joins the open list for the first time. A cheaper
        /// route to a node that is already open updates that node in place and returns null, so the
        /// node is not added twice.
        /// </summary>
        private static Waypoint ProcessNeighbor(Waypoint current, Waypoint neighbor, Vector2 target)
        {
            if (neighbor == null)
            {
                Debug.LogWarningFormat("У wp: {0} нет соседа!!!!", current.name);
                return null;
            }
            if (neighbor.isClosedList)
            {
                // Ignore if neighbor in closed list

                return null;
            }

            float neighborF = 0;
            float neighborH = Vector2.Distance(neighbor.Position, target);

            // neighborF receives the candidate G cost. A step between two connectors costs 0.01;
            // any other step costs its distance, plus 10000 if the neighbor is blocked. Example: a
            // 2-unit step from G 3 into a blocked waypoint gives 10005, which WayAgent's 10000
            // check reports.
            if (current is WaypointConnector && neighbor is WaypointConnector)
            {
                neighborF = current.G + 0.01f;
            }
            else
            {
                neighborF = current.G + Vector2.Distance(current.Position, neighbor.Position);

                if (neighbor.IsBlocked)
                {
                    neighborF += 10000;
                }
            }
            

            if (!neighbor.isOpenList)
            {
                // Not in open list yet

                neighbor.FromNode = current;
                neighbor.G = neighborF;
                neighbor.H = neighborH;
                neighbor.isOpenList = true;

                return neighbor;
            }

            // The G > 0 check keeps a node whose G is still zero from being re-parented.
            if (neighbor.G > neighborF && neighbor.G > 0)
            {
                // Better path to neighbor

                neighbor.FromNode = current;
                neighbor.G = neighborF;
                neighbor.H = neighborH;
            }
            return null;
        }
        
        /// <summary>
        /// Searches from the waypoint nearest the agent to the waypoint nearest the target.
        /// targetPos holds the raw target position, not that waypoint's position.
        /// </summary>
        public static PathResult GetPath(Vector2 currentAgentPosition, Vector2 targetAgentPosition)
        {
            var targetWaypoints = new List<Waypoint>() { GetNearestWaypoint(targetAgentPosition) };

            var pathResult = GetPath(GetNearestWaypoint(currentAgentPosition), targetWaypoints, targetAgentPosition);
            pathResult.targetPos = targetAgentPosition;
    
            return pathResult;
        }

        public static PathResult GetPath(Vector2 currentAgentPosition, Waypoint targetWaypoint)
        {
            var targetWaypoints = new List<Waypoint>() { targetWaypoint };

            var pathResult = GetPath(GetNearestWaypoint(currentAgentPosition), targetWaypoints, targetWaypoint.Position);
            pathResult.targetPos = targetWaypoint.Position;
            return pathResult;
        } 

        /// <summary>
        /// Aims at the blocked waypoint's position. If Approaches is missing or holds a null entry,
        /// it falls back to the nearest-waypoint search; otherwise reaching any approach waypoint
        /// ends the search.
        /// </summary>
        public static PathResult GetPath(Vector2 currentAgentPosition, PathApproaches pathApproaches)
        {
            var targetPos = pathApproaches.BlockedWaypoint.Position;
            
            if(pathApproaches.Approaches == null || pathApproaches.Approaches.Contains(null))
            {
                return GetPath(currentAgentPosition, targetPos);
            }

            var pathResult = GetPath(GetNearestWaypoint(currentAgentPosition), pathApproaches.Approaches, targetPos);
            pathResult.targetPos = targetPos;
            return pathResult;
        }

        public static void DrawPath(Vector2 currentAgentPosition, PathApproaches pathApproaches)
        {
            var path = GetPath(currentAgentPosition, pathApproaches);

            // Renders only when a path was found.
            if(path.path != null)
                PathRendererPool.Render(path.path);
        }

        /// <summary>
        /// Linear search that keeps the first of equal F values. Callers only pass a non-empty open
        /// list.
        /// </summary>
        private static Waypoint FirstOptimal(List<Waypoint> source)
        {
            Waypoint first = null;

            for (var i = 0; i < source.Count; i++)
            {
                if (first == null || source[i].F < first.F)
                {
                    first = source[i];
                }
            }

            return first;
        }
    }
}
