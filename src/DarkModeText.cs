/*
 * Switches a child Text to white in dark mode and back to its starting colour otherwise. It
 * re-checks the setting on each DarkModeSettingChanged message.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

public class DarkModeText : MonoBehaviour, IListener<DarkModeSettingChanged>
{
	private string _defaultTextColorHex = "323232";
	private Text _text;
	private Color _defaultColor;

	void Start () {
		// Only the first Text found among this object and its children is recoloured.
		_text = GetComponentInChildren<Text>();
		// Captured before Apply runs, so this is the inspector colour that light mode restores.
		_defaultColor = _text.color;
		Apply();
		EventAggregator.Register(this);
	}

	void OnDestroy()
	{
		EventAggregator.UnRegister(this);
	}

	private void Apply()
	{
		if (Singleton<SaveGameManager>.Instance.SaveData != null && Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode)
		{
			_text.color = Color.white;
		}
		else
		{
			_text.color = _defaultColor;
		}
	}

	public void Handle(DarkModeSettingChanged message)
	{
		Apply();
	}
}
