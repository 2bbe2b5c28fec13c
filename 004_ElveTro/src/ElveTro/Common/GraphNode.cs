/*
 * Base MonoBehaviour for self-typed graph nodes; it keeps a serialized neighbor list that the
 * Inspector shows read-only.
 */
using SYROVIO.Common;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Attributes;

namespace ElveTro.Common
{
	[ExecuteInEditMode]
	public class GraphNode<T> : MonoBehaviour where T : GraphNode<T>
	{
		public List<T> Neighbors { get { return neighbors; } }
		[SerializeField, ReadOnlyInInspector] List<T> neighbors = new List<T>();

		[SerializeField, HideInInspector] private int instanceID;

		/// <summary>
		/// Because of ExecuteInEditMode, Awake runs in the editor too. Subclasses hook in through
		/// OnAwake.
		/// </summary>
		private void Awake()
		{
			OnAwake();
		}

		protected virtual void OnAwake()
		{

		}

		private void OnDublicateSetup()
		{
			neighbors.Clear();
		}
	}
}
