/*
 * Animator trigger name constants; WAIT names the trigger Wait.
 */
namespace ElveTro.Animation
{
    public static class AnimationTriggers
    {
        public const string WAIT = "Wait";
    }
}
