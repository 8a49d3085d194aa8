/*
 * Declares a listener for UpdateGamerProfile messages whose Handle method is empty, and holds an
 * Image set from the inspector.
 */
using Assets.Scripts.Messages.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public class SwitchProfileButton : MonoBehaviour, UnityEventAggregator.IListener<UpdateGamerProfile>
    {
        public Image Image;

        public void Handle(UpdateGamerProfile message)
        {
            
        }
    }
}
