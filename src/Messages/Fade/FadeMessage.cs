/*
 * Requests a fade of a FadeType with a Callback; KeyboardInput's callback loads MainMenu.
 */
using System;
using Assets.Scripts.Models;

namespace Assets.Scripts.Messages.Fade
{
    public class FadeMessage
    {
        public Action Callback;
        public FadeType FadeType;
    }
}
