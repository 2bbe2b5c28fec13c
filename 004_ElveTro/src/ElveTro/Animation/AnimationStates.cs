/*
 * Animation state ids; SPAWN is fixed at 6, which leaves 5 unused, so Remove is 7 and
 * custom_activate_0 is 11.
 */
namespace ElveTro.Animation
{
    public enum AnimationStates
    {
        IDLE,
        RUN,
        CARRY_RUN,
        ACTIVATING,
        PICK,
        SPAWN = 6,
        Remove,
        RECHARGE,
        WALK,
        Win,

        custom_activate_0,
        custom_activate_1,
        custom_activate_2,
        custom_activate_3,
        custom_activate_4,
        custom_activate_5,
        custom_activate_6
    }
}
