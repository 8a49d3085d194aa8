/*
 * Starts play from the main menu. With no completed levels, it fades out and loads the Game scene,
 * playing the Victory clip; otherwise it opens its Panel through OpenMenuMessage. After the first
 * accepted press it ignores further presses, and a null Panel blocks both paths.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Messages.MainMenu;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class PlayButton : MonoBehaviour
    {
        public GameObject Panel;
        private bool _ignoreClicks;

        public AudioClip Victory;

        public void OnPress()
        {
            if (_ignoreClicks || Panel == null)
            {
                return;
            }

            if (Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.None())
            {
                EventAggregator.SendMessage(new FadeMessage
                {
                    Callback = Callback,
                    FadeType = FadeType.Out
                });
            }
            else
            {
                var p = Instantiate(Panel);
                EventAggregator.SendMessage(new OpenMenuMessage { Menu = p });
            }

            _ignoreClicks = true;
        }

        private void Callback()
        {
            // Checked again because Callback runs after the fade finishes, not at the time of the
            // press.
            if (Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.None())
            {
                GetComponent<AudioSource>().PlayOneShot(Victory);
            }

            SceneManager.LoadScene("Game");
        }
    }
}
