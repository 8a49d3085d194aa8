/*
 * Empty message; KeyboardInput sends it on restart after resetting the player.
 */
namespace Assets.Scripts.Messages.UI
{
    public class GlitchScreenMessage
    {
    }
}
