/*
 * Message with no fields; its type alone is the signal to listeners.
 */
namespace Assets.Scripts.Messages.Fade
{
    public class FadeStartMessage
    {
    }
}
