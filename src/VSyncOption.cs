/*
 * Toggles VSync between off and once per frame, records the choice in the config, and shows it
 * with a checkmark. Its greys are recoloured for dark mode at Start and on each
 * DarkModeSettingChanged message.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

public class VSyncOption : MonoBehaviour, IListener<DarkModeSettingChanged>
{
	public Image Checkmark;
	public Image Background;

	void Start () {
		Update();
		DarkMode();
		EventAggregator.Register(this);
	}

	private void OnDestroy()
	{
		EventAggregator.UnRegister(this);	
	}

	public void OnPress()
	{
		// Any value other than 0, such as 2, becomes 0, so the button only flips between 0 and 1.
		var sync = QualitySettings.vSyncCount == 0 ? 1 : 0;
		QualitySettings.vSyncCount = sync;
		// Changes the loaded config only; Save is not called here.
		Singleton<SaveGameManager>.Instance.SaveData.Config.VSync = sync == 1;
		Update();
	}

	/// <summary>
	/// Unity runs this every frame, so the checkmark also follows changes made elsewhere, and a
	/// count of 2 shows as unchecked.
	/// </summary>
	void Update () {
		Checkmark.enabled = QualitySettings.vSyncCount == 1;
	}

	public void Handle(DarkModeSettingChanged message)
	{
		DarkMode();
	}

	void DarkMode()
	{
		// Full white (1) in dark mode, mid grey (0.5) otherwise.
		var color = Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode ? 1f : 0.5f;

		Checkmark.color = new Color(color, color, color, 1);
		Background.color = new Color(color, color, color, 1);
	}
}
