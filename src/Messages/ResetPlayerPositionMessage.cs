/*
 * Empty message that KeyboardInput sends first when resetting the player.
 */
namespace Assets.Scripts.Messages
{
    public class ResetPlayerPositionMessage
    {
    }
}
