/*
 * Static lookup of the scene's Waypoint and WaypointConnector objects, found with
 * FindObjectsOfType on first use and then cached. A cache is rebuilt when it is null or its first
 * entry has been destroyed. Only the first entry is checked, and an empty cached list is returned
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElveTro.PathFind
{
    public static class WaypointMap
    {
        public static UnityEngine.Color32 WaypointColor = Color.white;
        public static UnityEngine.Color32 SelectedWaypointColor = Color.red;
        public static UnityEngine.Color32 WaypointBrokeColor = Color.black;
        public static UnityEngine.Color32 StaticObjWaypointColor = Color.magenta;
        public static UnityEngine.Color32 NearWaypointColor = Color.green;
        
        public static List<Waypoint> AllWaypoints
        {
            get
            {
                // Destroyed Unity objects compare equal to null, so a destroyed entry 0 marks the
                // list as stale.
                if (_allWaypoints == null || (_allWaypoints.Count != 0 && _allWaypoints[0] == null))
                {
                    _allWaypoints = Object
                        .FindObjectsOfType<Waypoint>()
                        .ToList();
                }

                return _allWaypoints;
            }
        }
        public static List<WaypointConnector> WaypointConnectors
        {
            get
            {
                if (_waypointConnectors == null || (_waypointConnectors.Count != 0 && _waypointConnectors[0] == null))
                {
                    _waypointConnectors = Object
                        .FindObjectsOfType<WaypointConnector>()
                        .ToList();
                }
        
                return _waypointConnectors;
            }
        }
        private static List<Waypoint> _allWaypoints;
        private static List<WaypointConnector> _waypointConnectors;
        
        public const string _WaypointPrefix = "waypoint";
        public const float GizmosSize = 0.2f;
    }
}
