/*
 * Carries a path as a waypoint array, together with its length and a 2D target position.
 */
using UnityEngine;

namespace ElveTro.PathFind
{
    public struct PathResult
    {
        public float length;
        public Waypoint[] path;
        public Vector2 targetPos;
    }
}   
