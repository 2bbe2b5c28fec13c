/*
 * Slides this object's transform to a 2D point over moveTime, then calls the given callback.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using ElveTro.Common.Times;

namespace ElveTro.Gameplay.DoubleLevel
{
    public class LevelCameraMoveControl : MonoBehaviour
    {
        [SerializeField] private float moveTime = 1f;
        [SerializeField] private Vector2 targetPosition;

        public void MoveTarget( Action onMoveDone )
        {
            MoveTarget(targetPosition, onMoveDone);
        }
        
        /// <summary>
        /// from is captured at the call and z is kept, so only x and y move. Vector3.Lerp clamps
        /// its factor to 0..1, so any factor past 1 holds the object at the target.
        /// </summary>
        public void MoveTarget( Vector2 target, Action onMoveDone )
        {
            Vector3 from = transform.position;
            Vector3 to = new Vector3(target.x, target.y, from.z);
            TimeManager.PutTimeAction(moveTime, time =>
            {
                transform.position = Vector3.Lerp(from, to, time);
            }, onMoveDone);
        }
    }
}
