/*
 * Base for UI components that animate toward an integer. SetValue restarts the animation from 0
 * and stores the target and the completion callback, and subclasses read these in their per-frame
 * update.
 */
using System;

namespace ElveTro.Common.UI.Controls
{
    public abstract class IntWriter : UpdateBehaviour
    {
        protected int targetValue;
        protected int maxValue;
        protected Action completeAction;
        protected float lerpValue;

        public virtual void SetValue(int value, Action completeAction = null)
        {
            lerpValue = 0f;
            targetValue = value;
            this.completeAction = completeAction;
        }

        public virtual void SetValue(int value, int max, Action completeAction = null)
        {
            lerpValue = 0f;
            maxValue = max;
            // This call is virtual, so a subclass override of the one-argument SetValue also runs
            // here.
            SetValue(value, completeAction);
        }
    }
}
