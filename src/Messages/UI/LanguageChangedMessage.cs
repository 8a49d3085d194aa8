/*
 * Empty marker message with no data for listeners to read.
 */
namespace Assets.Scripts.Messages.UI
{
    public class LanguageChangedMessage
    {
    }
}
