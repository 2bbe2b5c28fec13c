/*
 * Helpers for A* search: one rebuilds a path from the goal node's FromNode links, the other picks
 * the open node with the lowest F.
 */
using System.Collections.Generic;

namespace ElveTro.Common{
	public static class AStar
	{
		public const int BUFFER_NODE_PATH = 100;
		public static T[] GetPathForNode<T>(IAStarNode<T> node, int startOffset = 0, int endOffset = 0) where T:class,IAStarNode<T>
		{
			IAStarNode<T>[] buffer = new IAStarNode<T>[BUFFER_NODE_PATH];
			
			IAStarNode<T> n = node;
			int nodeAmount = 0;
			// At most 100 nodes are collected, and they are the ones nearest the goal.
			while (n != null && nodeAmount < BUFFER_NODE_PATH)
			{
				buffer[nodeAmount] = n;
				n = n.FromNode as IAStarNode<T>;
				nodeAmount++;
			}

			// Если задествованы оффсеты если обрезаем общее количество
			if (nodeAmount - startOffset - endOffset > 0)
			{
				nodeAmount -= endOffset + startOffset;
			}
			else
			{
				endOffset = 0;
			}

			T[] path = new T[nodeAmount];
			for (int i = 0; i < path.Length; i++)
			{
				// Reads the buffer backwards so the path runs from start to goal. For example, 5
				// nodes with offsets 1 and 1 keep the middle 3. If the offsets would remove every
				// node, the whole chain is kept.
				path[i] = buffer[nodeAmount - 1 + endOffset - i] as T;
			}
			return path;
		}

		/// <summary>
		/// Ties keep the earlier node, and an empty list gives null.
		/// </summary>
		public static T FirstOptimal<T>(IList<T> source) where T:class,IAStarNode<T>
		{
			T result = null;
			for (int i = 0; i < source.Count; i++)
			{
				if (result == null || source[i].F < result.F)
				{
					result = source[i];
				}
			}
			return result;
		}
	}
}
