/*
 * Tints this object's SpriteRenderer a dark blue-grey in dark mode, or plain white otherwise. It
 * applies in Start and again whenever a DarkModeSettingChanged message arrives.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEventAggregator;

public class DarkModeLevelBackground : MonoBehaviour, IListener<DarkModeSettingChanged>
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
		// Looked up on every apply, so the object must carry a SpriteRenderer whenever the setting
		// changes.
		var renderer = GetComponent<SpriteRenderer>();

		if (Singleton<SaveGameManager>.Instance.SaveData != null && Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode)
		{
			renderer.color = new Color(23 / 255f, 37 / 255f, 41 / 255f, 1);
		}
		else
		{
			renderer.color = new Color(1, 1, 1, 1);
		}
	}

	public void Handle(DarkModeSettingChanged message)
	{
		Apply();
	}
}
