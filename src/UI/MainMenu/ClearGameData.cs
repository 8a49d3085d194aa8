/*
 * Replaces the save data with a fresh SaveGame and writes it straight away on press.
 */
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu
{
	public class ClearGameData : MonoBehaviour
	{
		public void OnPress()
		{
			Singleton<SaveGameManager>.Instance.SaveData = new SaveGame();
			Singleton<SaveGameManager>.Instance.Save();
		}
	}
}
