/*
 * Empty message sent by KeyboardInput's reset; the rumble and death state react to it.
 */
namespace Assets.Scripts.Messages
{
    public class ResetLevelMessage
    {
    }
}
