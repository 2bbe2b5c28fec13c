/*
 * Lets any thread queue actions that Update then runs on the main thread. The lock guards the
 * shared static queue, and an action that throws leaves the rest queued for the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Common
{
	public class UnityDispatcher : MonoBehaviour
	{
		private static Queue<Action> actions = new Queue<Action>();

		private void Update()
		{
			if (actions.Count != 0)
			{
				while (actions.Count != 0)
				{
					Action action;
					lock (actions)
						action = actions.Dequeue();
					action.Invoke();
				}
			}
		}

		public static void Register(Action action)
		{
			lock (actions)
				actions.Enqueue(action);
		}

	}
}
