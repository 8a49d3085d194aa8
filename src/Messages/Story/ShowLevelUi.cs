/*
 * Carries a single ShowTimer flag as a public boolean field.
 */
namespace Assets.Scripts.Messages.Story
{
    public class ShowLevelUi
    {
        public bool ShowTimer;
    }
}
