/*
 * A main-menu Continue button that disables itself when there is no progress to resume. On press
 * it plays a sound and fades out before loading the Game scene.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.MainMenu
{
	public class ContinueGame : MonoBehaviour {

		public AudioClip Transition;

		// Use this for initialization
		void Start () {
			var save = Singleton<SaveGameManager>.Instance.SaveData;
			// Progress counts only as an empty current level together with no completed levels;
			// either one on its own keeps the button usable.
			if (save.CurrentLevel == string.Empty && save.CompletedLevels.None())
			{
				GetComponent<Button>().interactable = false;
			}
		}
	
		public void OnPress()
		{
			GetComponent<AudioSource>().PlayOneShot(Transition);
			// The scene load waits for the fade-out to finish and then runs through Callback.
			EventAggregator.SendMessage(new FadeMessage
			{
				Callback = Callback,
				FadeType = FadeType.Out
			});
		}

		private void Callback() 
		{
			SceneManager.LoadScene("Game");
		}
	}
}
