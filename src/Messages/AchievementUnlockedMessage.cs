/*
 * Carries the achievement that AchievementManager.AwardAchievement broadcasts as unlocked.
 */
using Assets.Scripts.XboxIntegration;

namespace Assets.Scripts.Messages
{
    public class AchievementUnlockedMessage
    {
        public Achievement Achievement;
    }
}
