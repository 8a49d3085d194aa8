/*
 * Shows the on-screen joystick, restart and clone controls, but only on handheld devices;
 * elsewhere it deactivates itself. While a level message is shown all three controls are hidden.
 * When the message completes they come back, with the clone button shown only if the level allows
 * clones, and each new level rechecks the clone button.
 */
using Assets.Scripts.Messages.Story;
using UnityEngine;
using UnityEventAggregator;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;

namespace Assets.Scripts.UI.MobileUI
{
	public class MobileUI : MonoBehaviour,
		IListener<ShowLevelMessageMessage>,
		IListener<LevelMessageCompleteMessage>,
		IListener<NewLevelMessage>
	{
		public GameObject Joystick;
		public GameObject RestartButton;
		public GameObject CloneButton;

		// Use this for initialization
		void Start()
		{
			// Returns before registering, so desktop builds never receive these messages.
			if (SystemInfo.deviceType != DeviceType.Handheld)
			{
				gameObject.SetActive(false);
				return;
			}

			Joystick.SetActive(true);
			RestartButton.SetActive(true);
			CloneButton.SetActive(true);

			EventAggregator.Register<ShowLevelMessageMessage>(this);
			EventAggregator.Register<LevelMessageCompleteMessage>(this);
			EventAggregator.Register<NewLevelMessage>(this);
		}

		void OnDestroy()
		{
			EventAggregator.UnRegister<ShowLevelMessageMessage>(this);
			EventAggregator.UnRegister<LevelMessageCompleteMessage>(this);
			EventAggregator.UnRegister<NewLevelMessage>(this);
		}

		public void Handle(ShowLevelMessageMessage message)
		{
			// Hides the controls during a level message so touches are not read as movement or
			// actions.
			Joystick.SetActive(false);
			RestartButton.SetActive(false);
			CloneButton.SetActive(false);
		}

		public void Handle(LevelMessageCompleteMessage message)
		{
			Joystick.SetActive(true);
			RestartButton.SetActive(true);
			// The clone button needs ClonesAllowed above zero; a level with 0 clones keeps it
			// hidden.
			CloneButton.SetActive(LevelPropertiesManager.ClonesAllowed > 0);
		}

		public void Handle(NewLevelMessage message)
		{
			// Only the clone button is refreshed here; the joystick and restart button keep their
			// current state.
			CloneButton.SetActive(LevelPropertiesManager.ClonesAllowed > 0);
		}
	}
}
