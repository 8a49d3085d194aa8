/*
 * On press it plays the transition clip once and asks for a fade-out, and Application.Quit runs
 * only in the fade's callback so the fade plays first.
 */
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu
{
    [RequireComponent(typeof(AudioSource))]
    public class QuitButton : MonoBehaviour
    {
        public AudioClip Transition;
        
        public void OnPress()
        {
            GetComponent<AudioSource>().PlayOneShot(Transition);
            UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage
            {
                Callback = Callback,
                FadeType = FadeType.Out
            });
        }

        private void Callback()
        {
            Application.Quit();
        }
    }
}
