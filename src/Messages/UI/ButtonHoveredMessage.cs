/*
 * Carries a UI Button reference as its only field.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Messages.UI
{
    public class ButtonHoveredMessage
    {
        public Button Button;
    }
}
