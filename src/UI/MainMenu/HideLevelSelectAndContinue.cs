/*
 * Removes its own game object when the save has no completed levels, and moves UI selection to the
 * object named NewGame so that a button stays selected.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public class HideLevelSelectAndContinue : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            if (Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.None())
            {
                // Destroy takes effect at the end of the frame, so the lines below still run.
                Destroy(gameObject);
                var newGameButton = GameObject.Find("NewGame");
                if (newGameButton != null)
                {
                    newGameButton.GetComponent<Button>().Select();
                }
            }
        }
    }
}
