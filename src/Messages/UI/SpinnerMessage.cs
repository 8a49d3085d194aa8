/*
 * Carries a single Show flag as a public boolean field.
 */
namespace Assets.Scripts.Messages.UI
{
    public class SpinnerMessage
    {
        public bool Show;
    }
}
