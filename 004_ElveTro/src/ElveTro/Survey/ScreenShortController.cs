/*
 * Enlarges a screenshot when it is clicked. The maximize object starts at this object's position
 * and half its scale, then grows over two seconds to the position and scale it had at Awake. Awake
 * must capture that target before anything moves it. isMove blocks new clicks until the completion
 * callback snaps the object to the target and clears the flag.
 */
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Survey
{
    public class ScreenShortController : MonoBehaviour
    {
        [SerializeField] Transform maximizeTransform;
        Transform tr;

        Vector3 maxScale;
        Vector3 maxPos;

        bool isMove;

        bool isBackward;

        void Awake()
        {
            maxScale = maximizeTransform.localScale;
            maxPos = maximizeTransform.position;
            tr = GetComponent<Transform>();
        }

        private void OnMouseDown()
        {
            if (!isMove)
            {
                var pos =  new Vector3(tr.position.x, tr.position.y, -2);
                // The start scale is half this object's scale on every axis, e.g. (2, 2, 1) gives
                // (1, 1, 0.5).
                var scale = tr.localScale * 0.5f;
                maximizeTransform.gameObject.SetActive(true);
                MoveFromToTarget(pos, scale, maxPos, maxScale);
            }   
        }

        void MoveFromToTarget(Vector3 fromPos, Vector3 fromScale, Vector3 targetPos, Vector3 targetScale)
        {
            isMove = true;
            maximizeTransform.position = fromPos;
            maximizeTransform.localScale = fromScale;
            TimeManager.PutTimeAction(2, t => 
            {
                maximizeTransform.position = Vector3.Lerp(fromPos, targetPos, t);
                maximizeTransform.localScale = Vector3.Lerp(fromScale, targetScale, t);
            },() => {
                maximizeTransform.position = maxPos;
                maximizeTransform.localScale = maxScale;
                isMove = false;
            });
        }
           
    }
}
