/*
 * Carries the menu GameObject to open as a public field.
 */
using UnityEngine;

namespace Assets.Scripts.Messages.MainMenu
{
    public class OpenMenuMessage
    {
        public GameObject Menu;
    }
}
