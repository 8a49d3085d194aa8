/*
 * Empty marker message; it has no fields, so only its type carries meaning.
 */
namespace Assets.Scripts.Messages.Story
{
    public class HideLevelUi
    {
    }
}
