/*
 * Carries the FadeType of a fade as its single field.
 */
using Assets.Scripts.Models;

namespace Assets.Scripts.Messages.Fade
{
    public class FadeEndMessage
    {
        public FadeType FadeType;
    }
}
