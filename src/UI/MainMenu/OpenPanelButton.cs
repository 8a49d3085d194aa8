/*
 * Opens its Panel prefab as the new main menu panel by creating it and sending OpenMenuMessage.
 * After one accepted press, later presses are ignored.
 */
using Assets.Scripts.Messages.MainMenu;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class OpenPanelButton : MonoBehaviour
    {
        public GameObject Panel;

        private bool _ignoreClicks;

        public void OnPress()
        {
            if (_ignoreClicks || Panel == null)
            {
                return;
            }

            var p = Instantiate(Panel);
            EventAggregator.SendMessage(new OpenMenuMessage { Menu = p });
            _ignoreClicks = true;
        }
    }
}
