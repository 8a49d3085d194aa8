/*
 * Empty message that PlayerDeath.Kill sends; AchievementManager and ControllerManager handle it.
 */
namespace Assets.Scripts.Messages
{
    public class PlayerDiedMessage
    {
    }
}
