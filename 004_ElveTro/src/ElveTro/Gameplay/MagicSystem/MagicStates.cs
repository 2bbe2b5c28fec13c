/*
 * Internal magic lifecycle states: waiting, in use and warning.
 */
namespace ElveTro.Gameplay.MagicSystem
{

    internal enum MagicStates
    {
        WAITING,
        USING,
        WARNING
    }
}
