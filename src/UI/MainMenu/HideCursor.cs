/*
 * On devices that are not handheld, locks and hides the mouse cursor and keeps a UI element
 * selected. Update remembers the last selected object and reselects it whenever the EventSystem's
 * selection becomes null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.MainMenu
{
    public class HideCursor : MonoBehaviour
    {
        private GameObject _lastSelected;

        // Use this for initialization
        private void Start ()
        {
            if (SystemInfo.deviceType != DeviceType.Handheld)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }

        // Update is called once per frame
        private void Update ()
        {
            if (SystemInfo.deviceType != DeviceType.Handheld)
            {
                // Until something has been selected, _lastSelected is null, so this call selects
                // nothing.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    EventSystem.current.SetSelectedGameObject(_lastSelected);
                }
                else
                {
                    _lastSelected = EventSystem.current.currentSelectedGameObject;
                }
            }
        }
    }
}
