/*
 * On press it reads the level list from the "Game" resource, as LevelManager does, sets the saved
 * completed levels to every level id, and saves.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Story;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public class UnlockAllLevels : MonoBehaviour
    {
        public void OnPress()
        {
            var levels = 
                JsonConvert
                    .DeserializeObject<GameSetup>(Resources.Load<TextAsset>("Game").text)
                    .Levels
                    .Select(x => x.Id)
                    .ToArray();

            // The list is replaced, not merged, so saved ids not in the setup are dropped.
            Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels = levels.ToList();
            Singleton<SaveGameManager>.Instance.Save();
        }
    }
}
