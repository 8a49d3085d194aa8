/*
 * Colours the main camera's background black when the saved config has dark mode on and white
 * otherwise. It applies once in Start and again on every DarkModeSettingChanged message.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEventAggregator;

public class DarkModeCamera : MonoBehaviour, IListener<DarkModeSettingChanged>
{
	private void Start()
	{
		EventAggregator.Register(this);
		Apply();
	}

	private void OnDestroy()
	{
		EventAggregator.UnRegister(this);
	}

	private void Apply()
	{
		// Missing save data counts as dark mode off, so the white background is used.
		if (Singleton<SaveGameManager>.Instance.SaveData != null && Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode)
		{
			Camera.main.backgroundColor = new Color(0, 0, 0, 1);
		}
		else
		{
			Camera.main.backgroundColor = new Color(1, 1, 1, 1);
		}
	}

	public void Handle(DarkModeSettingChanged message)
	{
		Apply();
	}
}
