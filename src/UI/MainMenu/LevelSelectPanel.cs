/*
 * Builds the level-select grid. Start reads the level list from the "Game" text asset as JSON and
 * keeps the levels up to one past the furthest completed one. It then creates a button for each
 * level, plus a PlayerStats entry at the end, under the child GridLayoutGroup. Update, whenever
 * the selection moves to a level button, shows the first child only for entries within three
 * places of it.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Story;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    /// <summary>
    /// Pairs a level id with whether the save lists it as completed, passing that from
    /// GetLevelsList to CreateButtons.
    /// </summary>
    public class LevelCompletion
    {
        public string Id;
        public bool IsComplete;
    }

    public class LevelSelectPanel : MonoBehaviour
    {
        public GameObject ButtonPrefab;
        public GameObject PlayerStats;

        private GameSetup _gameSetup;

        /// <summary>
        /// Level button objects in setup order, followed by the PlayerStats object as the last
        /// entry.
        /// </summary>
        private List<GameObject> _levelButtons = new List<GameObject>();
        private GameObject _last;

        private void Start()
        {
            _gameSetup = LoadGameSetup();
            var levels = GetLevelsList();
            CreateButtons(levels);
        }

        private void Update()
        {
            var current = EventSystem.current.currentSelectedGameObject;
            if (current != _last && current != null && current.transform.parent.GetComponent<LoadLevelButton>())
            {
                var selectedLevelId = current.transform.parent.GetComponent<LoadLevelButton>().LevelId;
                var selectedLevelIndex = _levelButtons.IndexOf(_levelButtons.FirstOrDefault(x => x.GetComponent<LoadLevelButton>().LevelId == selectedLevelId));

                for (var i = 0; i < _levelButtons.Count; i++)
                {
                    // Shows the first child of entries whose index is within 3 of the selection
                    // and hides it on the rest. With index 5 selected, entries 2 to 8 keep it.
                    _levelButtons[i].transform.GetChild(0).gameObject.SetActive(Mathf.Abs(selectedLevelIndex - i) < 4);
                }
            }

            _last = EventSystem.current.currentSelectedGameObject;
        }

        private GameSetup LoadGameSetup()
        {
            return JsonConvert.DeserializeObject<GameSetup>(Resources.Load<TextAsset>("Game").text);
        }

        private List<LevelCompletion> GetLevelsList()
        {
            var levelsCompleted = Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels;
            var max = -1;
            if (levelsCompleted.Any())
            {
                // max is the highest position, in setup order, of any completed id. Ids not found
                // in the setup give -1 and do not raise it.
                max = levelsCompleted.Max(x => _gameSetup.Levels.Select(y => y.Id).ToList().IndexOf(x));
            }
            // Take(max + 2) keeps every level up to the one after the furthest completed.
            // Completed positions 0 and 2 give max 2 and levels 0 to 3. No completed levels gives
            // max -1 and only the first level.
            return _gameSetup.Levels.Take(max + 2).Select(x => new LevelCompletion{ Id = x.Id, IsComplete = levelsCompleted.Contains(x.Id)}).ToList();
        }

        private void CreateButtons(List<LevelCompletion> levels)
        {
            var panel = GetComponentInChildren<GridLayoutGroup>().transform;
            foreach (var x in levels)
            {
                var levelId = x.Id;
                var level = _gameSetup.Levels.Find(y => y.Id == levelId);
                // A level id that is not in the setup gets no button.
                if (level == null)
                {
                    continue;
                }
                var go = Instantiate(ButtonPrefab);
                var b = go.GetComponent<LoadLevelButton>();
                b.Setup(level, x.IsComplete);
                go.transform.SetParent(panel, false);
                _levelButtons.Add(b.gameObject);
            }
            var player = Instantiate(this.PlayerStats);
            player.transform.SetParent(panel, false);
            _levelButtons.Add(player);
        }
    }
}
