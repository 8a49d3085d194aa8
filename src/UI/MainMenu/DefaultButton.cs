/*
 * Gives a menu button its sounds. Selection announces the button with a ButtonHoveredMessage and
 * plays the hover clip, and OnClick plays the click clip and asks for a screen glitch.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Messages.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
	[RequireComponent(typeof(AudioSource))]
	public class DefaultButton : MonoBehaviour, ISelectHandler, IDeselectHandler
	{
		public AudioClip Hover;
		public AudioClip Click;
		private AudioSource _audioSource;

		private void Start()
		{
			_audioSource = GetComponent<AudioSource>();
		}

		public void OnClick()
		{
			_audioSource.PlayOneShot(Click);
			// Every click sends a glitch request, whatever the button does.
			EventAggregator.SendMessage(new GlitchScreenMessage());
		}

		public void OnSelect(BaseEventData eventData)
		{
			EventAggregator.SendMessage(new ButtonHoveredMessage{ Button = GetComponent<Button>()});
			// Selection can arrive before Start has stored the AudioSource; in that case the hover
			// sound is skipped.
			if (_audioSource != null)
			{
				_audioSource.PlayOneShot(Hover);
			}
		}

		public void OnDeselect(BaseEventData eventData)
		{
		}
	}
}
