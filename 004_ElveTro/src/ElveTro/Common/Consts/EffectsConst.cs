/*
 * Shared effect constant: an explosion delay value of 0.05.
 */
namespace ElveTro.Common.Consts
{
    public static class EffectsConst
    {
        public const float EXPLOSION_DELAY = 0.05f;
    }
}
