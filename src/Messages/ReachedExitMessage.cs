/*
 * Exit flags; AchievementManager picks level awards from these three booleans.
 */
namespace Assets.Scripts.Messages
{
    public class ReachedExitMessage
    {
        public bool CompletedWithPlayer;
        public bool CompletedWithClone;
        public bool CompletedWithNoDeath;
    }
}
