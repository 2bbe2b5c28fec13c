/*
 * One static list, shared by every UpdateSystem instance, is filled by UpdateBehaviour at Start
 * and emptied as behaviours are destroyed. A behaviour whose OnUpdate throws is logged and
 * removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Common
{
	/// <summary>
	/// Calls OnUpdate on every registered UpdateBehaviour once per frame in registration order, and
	/// skips disabled ones and those of inactive objects.
	/// </summary>
	public class UpdateSystem : MonoBehaviour
	{
		private static LinkedList<UpdateBehaviour> behaviours = new LinkedList<UpdateBehaviour>();
		private LinkedList<UpdateBehaviour> toRemove = new LinkedList<UpdateBehaviour>();

		public static void RegisterBehaviour(UpdateBehaviour behaviour)
		{
			// Contains scans the whole list, so duplicates are refused at linear cost.
			if (!behaviours.Contains(behaviour))
			{
				behaviours.AddLast(behaviour);
			}
		}

		public static void UnregisterBehaviour(UpdateBehaviour behaviour)
		{
			if (behaviours.Contains(behaviour))
			{
				behaviours.Remove(behaviour);
			}
		}

		private void Awake()
		{

		}

		private void Update()
		{
			var dt = Time.deltaTime;
			foreach (var behaviour in behaviours)
			{
				// Destroyed behaviours compare equal to null under Unity's check and are skipped,
				// but they stay in the list.
				if (behaviour != null)
				{
					try
					{
						if (behaviour.isActiveAndEnabled)
							behaviour.OnUpdate(dt);
					}
					catch (Exception ex)
					{
						toRemove.AddLast(behaviour);
						Debug.LogError(ex, behaviour);
					}
				}
			}

			// Removal waits until the loop ends because the list is still being enumerated during
			// it.
			if (toRemove.Count > 0)
			{
				foreach (var b in toRemove)
				{
					behaviours.Remove(b);
				}

				toRemove.Clear();
			}
		}
	}
}
