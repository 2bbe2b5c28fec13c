/*
 * Looks up an animation clip's length in seconds by name in the animator's runtime controller,
 * returning the first matching clip's length and 0 when there is no controller or no clip of that
 * name.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Animation
{
    public static class AnimatorExtensions
    {
        public static float GetAnimationLength(this Animator animator, string animationName)
        {
            var controller = animator.runtimeAnimatorController;
            if (controller == null)
                return 0;
            if (controller.animationClips != null)
                for (var i = 0; i < controller.animationClips.Length; i++)
                    if (controller.animationClips[i] != null && controller.animationClips[i].name == animationName)
                        return controller.animationClips[i].length;
            return 0.0f;
        }
    }
}
