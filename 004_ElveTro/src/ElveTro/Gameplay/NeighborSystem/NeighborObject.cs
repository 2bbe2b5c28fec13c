/*
 * Keeps neighbor links consistent as scene objects leave the walkable graph, and also serves as an
 * A* node whose F cost is G plus H. On Start it marks itself started and checks that every child
 * ObjectControl has exactly one ObjectTemplate, logging any child whose id is in a search list.
 * ForceDisable and OnDestroy splice the node out by linking each of its neighbors to all of its
 * other neighbors. ForceDisable and OnDisable also broadcast OnUnblocked to the affected objects.
 * None of this runs in edit mode or before Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.NeighborSystem
{
    public class NeighborObject: GraphNode<NeighborObject>, IAStarNode<NeighborObject>
    {
        /// <summary>
        /// Set in Start and checked before every graph edit, so a node that is disabled or
        /// destroyed before Start leaves its neighbors untouched.
        /// </summary>
        private bool isStarted;

        public NeighborObject FromNode { get; set; }
        public float H { get; set; }
        public float G { get; set; }

        public float F
        {
            get { return G + H; }
        }
        
        private void OnEnable()
        {
		}

        private void Start()
        {
            this.isStarted = true;

            ObjectControl[] children = gameObject.GetComponentsInChildren<ObjectControl>();

            // Ids in this list are only logged, with the active scene name, when a child has one;
            // they change no behavior.
            var idsToFind = new[]
            {
                "skippp"
            };
            
            foreach (ObjectControl child in children)
            {
	            var templates = child.GetComponentsInChildren<ObjectTemplate>();
	            if (templates.Length != 1)
	            {
		            Debug.LogError($"Объект {child.name} имеет {templates.Length} шаблонов! У объекта должен быть ТОЛЬКО 1 (ОДИН) шаблон!", child.gameObject);
	            }

	            if (idsToFind.Length > 0)
	            {
		            foreach (string id in idsToFind)
		            {
			            if (child.ObjectId == id)
			            {
				            Debug.Log($"Объект с id {id} найден на уровне {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
			            }
		            }
	            }
            }
        }

        /// <summary>
        /// The list is cleared before enabled is set to false, so the OnDisable that follows finds
        /// no neighbors and sends nothing more. Example: in the chain A–B–C, disabling B removes B
        /// from the lists of A and C, adds C to A and A to C, and messages A and C.
        /// </summary>
        public void ForceDisable()
        {
            if (Application.isPlaying && this.isStarted)
            {
                foreach (NeighborObject neighbor in this.Neighbors)
                {
                    if (neighbor != null && neighbor.Neighbors != null)
                    {
                        neighbor.Neighbors.Remove(this);
                        neighbor.gameObject.BroadcastMessage("OnUnblocked", SendMessageOptions.DontRequireReceiver);
                        foreach (NeighborObject neighbor2 in this.Neighbors)
                        {
                            if (neighbor != neighbor2 && !neighbor.Neighbors.Contains(neighbor2))
                            {
                                neighbor.Neighbors.Add(neighbor2);
                                neighbor2.gameObject.BroadcastMessage("OnUnblocked", SendMessageOptions.DontRequireReceiver);
                            }
                        }
                    }
                }

                this.Neighbors.Clear();
            }

            this.enabled = false;
        }

        /// <summary>
        /// Does the same splice as ForceDisable but sends no messages and leaves this node's own
        /// list as it is.
        /// </summary>
        private void OnDestroy()
        {
            if (Application.isPlaying && this.isStarted)
            {
                foreach (NeighborObject neighbor in this.Neighbors)
                {
                    if (neighbor != null && neighbor.Neighbors != null)
                    {
                        neighbor.Neighbors.Remove(this);
                        foreach (NeighborObject neighbor2 in this.Neighbors)
                        {
                            if (neighbor != neighbor2 && !neighbor.Neighbors.Contains(neighbor2))
                            {
                                neighbor.Neighbors.Add(neighbor2);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A plain disable keeps all links and only tells the neighbors through OnUnblocked.
        /// </summary>
        private void OnDisable()
        {
            if (Application.isPlaying && this.isStarted)
            {
                foreach (NeighborObject neighbor in this.Neighbors)
                {
                    if (neighbor != null && neighbor.Neighbors != null)
                    {
                        neighbor.gameObject.BroadcastMessage("OnUnblocked", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
