/*
 * Empty message that KeyboardInput sends when the player's first movement starts recording.
 */
namespace Assets.Scripts.Messages
{
    public class StartRecordingMessage
    {
    }
}
