/*
 * Lists trigger outcomes: Enter is 0, and Exit, Stay and None follow as 1, 2 and 3.
 */
namespace ElveTro.Gameplay.TriggerSystem
{
    public enum TriggerResult { Enter = 0, Exit, Stay, None }
}
