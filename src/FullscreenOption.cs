/*
 * Toggles fullscreen on press and keeps the checkmark, the resolutions option and the greys in
 * step with the current screen mode and dark mode.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

public class FullscreenOption : MonoBehaviour
{
	public Image Checkmark;
	public GameObject ResolutionsOption;
	public Image Background;

	// Use this for initialization
	void Start ()
	{
		Update();
	}

	public void OnPress()
	{
		Screen.fullScreen = !Screen.fullScreen;
		Update();
	}

	/// <summary>
	/// Unity also calls this every frame, so the UI follows fullscreen changes made anywhere.
	/// </summary>
	private void Update()
	{
		// Dark mode uses full white (1); light mode uses mid grey (0.5).
		var color = Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode ? 1f : 0.5f;
		
		Checkmark.color = new Color(color, color, color, 1);
		Background.color = new Color(color, color, color, 1);
		Checkmark.enabled = Screen.fullScreen;
		ResolutionsOption.SetActive(Screen.fullScreen);

	}
}
