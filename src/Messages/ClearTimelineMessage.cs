/*
 * Empty signal that KeyboardInput sends on restart, just before resetting the player.
 */
namespace Assets.Scripts.Messages
{
    public class ClearTimelineMessage
    {
    }
}
