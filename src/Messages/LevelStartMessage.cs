/*
 * Marker message with no fields; receiving its type is the whole signal.
 */
namespace Assets.Scripts.Messages
{
    public class LevelStartMessage
    {
    }
}
