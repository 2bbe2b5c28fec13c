/*
 * Graph node for pathfinding that also carries the per-search A* state (H, G, F, FromNode and the
 * open and closed flags), which PathFinder fills and ClearWeights resets. It counts blockers,
 * forwards entries to a WaypointAction on the same object, and on destruction unlinks itself from
 * its neighbors' lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common;
using System.Collections.Concurrent;

namespace ElveTro.PathFind
{
	public class Waypoint : GraphNode<Waypoint>, IAStarNode<Waypoint>
	{
		public List<PathApproaches> blockers;

		[HideInInspector]
		public int countBlockers = 0;

		[HideInInspector]
		public bool IsBlocked => countBlockers > 0;

		[HideInInspector]
		public bool isOpenList;
		[HideInInspector]
		public bool isClosedList;

		

		#region private

		public event Action<WayAgent> onEnter;
		public event Action<WayAgent> onEnterBackward;

		private Vector2 position;
		#endregion

		
		public const int BUFFER_WAYPOINT_PATH = 100;
		

		public float H { get; set; }
		public float G { get; set; }
		public float F => G + H;
		public Waypoint FromNode { get; set; }

		/// <summary>
		/// Cached in OnAwake. A cached zero counts as unset, so a waypoint at the world origin
		/// reads its transform again on every access.
		/// </summary>
		public Vector2 Position
		{
			get
			{
				if (position == Vector2.zero)
				{
					position = transform.position;

				}

				return position;
			}
		}

		private WaypointAction waypointAction;
		public bool isFinishPoint;

		protected override void OnAwake()
		{
			position = transform.position;
			waypointAction = GetComponent<WaypointAction>();
			if (waypointAction != null)
			{
				onEnter += waypointAction.OnAction;
				onEnterBackward += waypointAction.OnActionBackward;
			}
		}

		public void ClearWeights()
		{
			H = 0;
			G = 0;
			isClosedList = false;
			isOpenList = false;
			FromNode = null;
		}

		public void OnEnter(WayAgent agent)
		{
			onEnter?.Invoke(agent);
		}

		public void OnEnterBackward(WayAgent agent)
		{
			onEnterBackward?.Invoke(agent);
		}

		private void OnDestroy()
		{
			// Removing itself from each neighbor's list keeps later searches from reaching a
			// destroyed node.
			foreach (var neighbor in Neighbors)
			{
				neighbor.Neighbors.Remove(this);

			}
		}
	}
}
