/*
 * Moves a GameObject node by node along a waypoint path from OnUpdate. MoveTo asks PathFinder for
 * a route, copies it and resets the step index. OnUpdate then slides the transform toward the
 * current node, teleports across connector nodes, fires waypoint OnEnter callbacks and the
 * onWaypointChanged event, and on arrival invokes the completion callback. Separately from
 * movement, OnUpdate eases localScale toward targetScale, which SetScale changes. BreakMove and
 * CancelMove stop the walk without invoking the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Comics;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro;

namespace ElveTro.PathFind
{
    public class WayAgent : UpdateBehaviour
    {
        /// <summary>
        /// Multiplies the per-frame step. Set to 1 in Awake.
        /// </summary>
        public float AgentSpeedMultiplier { get; set; }
        public float agentRunSpeed = 8f;
        public float agentWalkSpeed = 4f;
        /// <summary>
        /// How close counts as reaching an intermediate node. The final node uses a fixed 0.01
        /// instead.
        /// </summary>
        public float distanceTolerance = 0.2f;
        
        private float agentSpeed = 0;
        private int positionIndex;
        private float scaleSpeedMultiplier = 1f;
        private List<Waypoint> currentPath;
        private UnityAction onCompletePath;
        private Transform m_Transform;
        public bool isMoving;
        private bool isMoveBackward;

        /// <summary>
        /// Starts as the current scale in Awake, so scaling only begins after SetScale.
        /// </summary>
        public Vector2 targetScale;
        private Vector2 targetPos;
        
        /// <summary>
        /// Raised with two positions: the previous and new node on each step, and on arrival the
        /// final node and the requested target position.
        /// </summary>
        public event UnityAction<Vector2, Vector2> onWaypointChanged;

        private void Awake()
        {
            m_Transform = transform;
        targetScale = m_Transform.localScale;
            AgentSpeedMultiplier = 1;
        }

        /// <summary>
        /// Picks the speed, then throws if no path exists. A path with length 10000 or more passes
        /// through a blocked waypoint; it is logged as an error unless the debug flag ignores
        /// blocks, but it is still followed. Starting a move replaces any path and callback in
        /// progress and restarts from index 0.
        /// </summary>
        public void MoveTo(PathApproaches target, bool walk = false, UnityAction onCompletePath = null)
        {
            this.onCompletePath = onCompletePath;
            
            if (walk)
            {
                agentSpeed = agentWalkSpeed;
            }
            else
            {
                agentSpeed = agentRunSpeed;
            }

            var pathResult = PathFinder.GetPath(m_Transform.position, target);

            if (pathResult.path == null)
            {
                Debug.LogError("Невозможно проложить путь до объекта, скорей всего существует разрыв связи между waypoint." +
                               " Вейпойнт объекта: " + target.name + ".", target);
                throw new UnityException();
            }

            currentPath = new List<Waypoint>(pathResult.path);

            if (pathResult.length >= 10000 && !DebugHelperConsts.IsIgnoreBlocks)
            {
                Debug.LogError("Неправильно настроены вейпойнты/система связей! " +
                               "Персонаж бежит по заблокированному пути! " +
                               "Конечный вейпойнт пути: " + target.name + ".", target);
            }
            this.targetPos = pathResult.targetPos;
            if (currentPath != null)
            {
                positionIndex = 0;
                isMoving = true;
            }
        }

        /// <summary>
        /// Same flow as the PathApproaches overload, with a single goal waypoint.
        /// </summary>
        public void MoveTo(Waypoint target, bool walk = false, UnityAction onCompletePath = null)
        {
            this.onCompletePath = onCompletePath;

            if (walk)
            {
                agentSpeed = agentWalkSpeed;
            }
            else
            {
                agentSpeed = agentRunSpeed;
            }

            var pathResult = PathFinder.GetPath(m_Transform.position, target);

            if (pathResult.path == null)
            {
                Debug.LogError("Невозможно проложить путь до объекта, скорей всего существует разрыв связи между waypoint." +
                               " Вейпойнт объекта: " + target.name + ".", target);
                throw new UnityException();
            }

            currentPath = new List<Waypoint>(pathResult.path);

            if (pathResult.length >= 10000 && !DebugHelperConsts.IsIgnoreBlocks)
            {
                Debug.LogError("Неправильно настроены вейпойнты/система связей! " +
                               "Персонаж бежит по заблокированному пути! " +
                               "Конечный вейпойнт пути: " + target.name + ".", target);
            }
            this.targetPos = pathResult.targetPos;
            if (currentPath != null)
            {
                positionIndex = 0;
                isMoving = true;
            }
        }

        /// <summary>
        /// Stops at once without calling the completion callback. Unlike CancelMove, it leaves
        /// isMoveBackward untouched.
        /// </summary>
        public void BreakMove()
        {
            isMoving = false;
            positionIndex = 0;
            currentPath = null;
        }

        public override void OnUpdate(float dt)
        {
            if (TimeManager.IsPaused)
                return;

            if (isMoving && currentPath != null)
            {
                // The tight 0.01 tolerance on the last node makes the agent end almost exactly on
                // it. Intermediate nodes count as reached from distanceTolerance away.
                var currentDistanceTolerance = positionIndex == currentPath.Count - 1 ? 0.01f : distanceTolerance;

                

                // Step example: speed 8, dt 0.02 and multiplier 1 give 0.16 units per frame, and
                // MoveTowards never overshoots the node. Super-speed debug mode uses 200 instead
                // of agentSpeed.
                if (Vector2.Distance(m_Transform.position, currentPath[positionIndex].Position) 
                    > currentDistanceTolerance)
                {
                    // Before waypoint return
                    m_Transform.position = Vector2.MoveTowards(m_Transform.position,
                        currentPath[positionIndex].Position,
                        dt  * (DebugHelperConsts.IsSuperSpeedMoveMode ? 200 : agentSpeed) *  AgentSpeedMultiplier);
                }
                else
                {
                    // After waypoint or finish move

                    if(positionIndex >= currentPath.Count - 1)
                    {
                        // The final event pairs the last node's position with the requested target
                        // position.
                        if (onWaypointChanged != null && currentPath[currentPath.Count - 1] != null)
                            onWaypointChanged(currentPath[currentPath.Count - 1].Position, targetPos);
                        // Finish move

                        currentPath = null;
                        isMoving = false;
                        positionIndex = 0;
                        // State is cleared before the callback runs, so the callback can start a
                        // new MoveTo. The stored callback is nulled only if the call did not
                        // replace it, which keeps any callback set by that new move.
                        if (onCompletePath != null)
                        {
                            var invokedCallback = onCompletePath;
                            invokedCallback.Invoke();
                            if(invokedCallback == onCompletePath)
                            {
                                onCompletePath = null; 
                            }
                        }
                    }
                    else
                    {
                        // next waypoint
                        if (currentPath[positionIndex] is WaypointConnector && positionIndex + 1 < currentPath.Count)
                        {
                            // On a connector with a following node, the agent broadcasts
                            // OnTeleportEnter to the object's components and snaps straight to the
                            // next node instead of walking there.
                            gameObject.BroadcastMessage("OnTeleportEnter");

                            gameObject.transform.position = currentPath[positionIndex + 1].Position;
                            positionIndex++;

                            // A jump that lands on the last node leaves the finish to the next
                            // frame.
                            if (positionIndex == currentPath.Count - 1)
                                return;
                        }
                        // Reaching a connector next is announced globally through EM.
                        if (currentPath[positionIndex + 1] is WaypointConnector)
                        {
                            EM.Trigger(EventTypes.OnTeleportEnter);
                        }
                        positionIndex++;

                        if (!isMoveBackward)
                        {
                            // Runs the entered node's handlers, such as its WaypointAction, with
                            // this agent.
                            currentPath[positionIndex].OnEnter(this);
                        }
                        else
                        {
                            currentPath[positionIndex].OnEnterBackward(this);
                        }

                        // positionIndex is at least 1 here, so the previous node exists.
                        if (onWaypointChanged != null && positionIndex < currentPath.Count && currentPath[positionIndex - 1] != null && currentPath[positionIndex] != null)
                            onWaypointChanged(currentPath[positionIndex - 1].Position, currentPath[positionIndex].Position);
                    }
                }
            }

            if ((Vector2)m_Transform.localScale != targetScale)
            {
                // Each frame closes a fraction dt * agentSpeed * scaleSpeedMultiplier of the
                // remaining gap: dt 0.02, speed 4 and multiplier 1 give 8%. Once the squared gap
                // drops below 0.1, the scale snaps to the target.
                m_Transform.localScale = Vector3.Lerp(m_Transform.localScale, 
                    targetScale, 
                    dt  * agentSpeed * scaleSpeedMultiplier);
              
                if((targetScale - (Vector2)m_Transform.localScale).sqrMagnitude < 0.1f)
                {
                    m_Transform.localScale = targetScale;
                }
            }
        }

        /// <summary>
        /// Like BreakMove, but also clears isMoveBackward.
        /// </summary>
        public void CancelMove()
        {
            isMoving = false;
            positionIndex = 0;
            currentPath = null;
            isMoveBackward = false;
        }

        /// <summary>
        /// Scale easing in OnUpdate runs whether or not the agent is moving.
        /// </summary>
        public void SetScale(Vector2 targetScale, float speedMultiplier)
        {
            this.targetScale = targetScale;
            this.scaleSpeedMultiplier = speedMultiplier;
        }

    }
}
