/*
 * Groups three integer constants that identify achievement events by number.
 */
namespace ElveTro.Gameplay.AchievementSystem
{
    public class AchievementEventTypes
    {
        public const int NewAchievement = 139265;
        public const int AchievementLevelResult = 139266;
        public const int NewMenuAchievement = 139267;
    }
}
