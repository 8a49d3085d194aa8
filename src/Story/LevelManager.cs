/*
 * Drives level progression. On Start it registers for five messages, waits for the end of the
 * frame, reads the level list from the "Game" text resource, and then either loads the overridden
 * or saved level or adopts a level already placed as its child. If a level has intro text and
 * story is enabled, the localized pages are shown first and the prefab is instantiated only when
 * LevelMessageCompleteMessage arrives. Reaching the exit records the best time, the completion and
 * any challenges, then fades out and loads the next level in list order, or the main menu after
 * the last one. The level timer restarts on StartRecordingMessage and ClearTimelineMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.Level;
using Assets.Scripts.Localization;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Messages.Story;
using Assets.Scripts.Models;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Story
{
    public class LevelManager : MonoBehaviour, UnityEventAggregator.IListener<LevelMessageCompleteMessage>, UnityEventAggregator.IListener<ReachedExitMessage>, UnityEventAggregator.IListener<InLevelStoryMessage>, UnityEventAggregator.IListener<StartRecordingMessage>, UnityEventAggregator.IListener<ClearTimelineMessage>
    {
        /// <summary>
        /// When this is anything other than the empty string, it is used as the first level id in
        /// place of the saved level.
        /// </summary>
        public string LevelOverride;
        private string _currentLevelId;
        
        private GameSetup _gameSetup;
        private Level _level;
        private GameObject _currentLevel;
        private bool _isInLevelMessage;
        private float _levelStartTime;
        /// <summary>
        /// Static so other classes can read it without a reference, and reassigned each time _level
        /// changes.
        /// </summary>
        public static string CurrentLevelPrefab;

        /// <summary>
        /// Replacement sprites that ColorblindAdjust swaps in for sprites named Exit, Door and
        /// Clone.
        /// </summary>
        public Sprite DoorColorblind, ExitColorblind, CloneColorblind;

        private IEnumerator Start()
        {
            UnityEventAggregator.EventAggregator.Register<LevelMessageCompleteMessage>(this);
            UnityEventAggregator.EventAggregator.Register<ReachedExitMessage>(this);
            UnityEventAggregator.EventAggregator.Register<InLevelStoryMessage>(this);
            UnityEventAggregator.EventAggregator.Register<StartRecordingMessage>(this);
            UnityEventAggregator.EventAggregator.Register<ClearTimelineMessage>(this);
            
            //Wait for a frame before setting up level to give time for UI managers to register themselves
            yield return new WaitForEndOfFrame();
            InitializeSetup();

            // A level already placed under this object in the scene is used as it is, and no level
            // is loaded; its setup entry is the one whose prefab has the object's name.
            if (transform.childCount == 0)
            {
                LoadInitialLevel();
            }
            else
            {
                // If no entry's prefab matches the child's name, FirstOrDefault gives null and
                // reading Id on the next line throws.
                _level = _gameSetup.Levels.FirstOrDefault(x => x.Prefab == transform.GetChild(0).name);
                _currentLevelId = _level.Id;
                CurrentLevelPrefab = _level.Prefab;
            }
        }

        private void OnDestroy()
        {
            UnityEventAggregator.EventAggregator.UnRegister<LevelMessageCompleteMessage>(this);
            UnityEventAggregator.EventAggregator.UnRegister<ReachedExitMessage>(this);
            UnityEventAggregator.EventAggregator.UnRegister<InLevelStoryMessage>(this);
            UnityEventAggregator.EventAggregator.UnRegister<StartRecordingMessage>(this);
            UnityEventAggregator.EventAggregator.UnRegister<ClearTimelineMessage>(this);
        }
        
        private void InitializeSetup()
        {
            // The setup is read from a TextAsset named "Game" in a Resources folder.
            var settings = Resources.Load<TextAsset>("Game");
            _gameSetup = JsonConvert.DeserializeObject<GameSetup>(settings.text);
        }
        
        private void LoadInitialLevel()
        {
            UnityEventAggregator.EventAggregator.SendMessage(new HideLevelUi());

            var currentLevel = Singleton<SaveGameManager>.Instance.SaveData.CurrentLevel;
            // The choice is the override first, then the saved CurrentLevel, then the first level
            // in the list; for example, with LevelOverride "" and an empty saved level, the first
            // entry's id is used.
            _currentLevelId = LevelOverride != "" ? LevelOverride : currentLevel.IsNotNullOrEmpty() ? currentLevel : _gameSetup.Levels.First().Id;
            
            _level = _gameSetup.Levels.FirstOrDefault(x => x.Id == _currentLevelId);
            
            CurrentLevelPrefab = _level.Prefab;
            
            LoadLevelOrMessage();
        }

        private void LoadLevelOrMessage()
        {
            // Set before either branch so the clone limit is in place before the prefab is
            // created.
            LevelPropertiesManager.ClonesAllowed = _level.ClonesAllowed;

            if (!string.IsNullOrEmpty(_level.InText) && !Singleton<SaveGameManager>.Instance.SaveData.Config.DisableStory)
            {
                // The story audio plays only for the first level in the list.
                if (_gameSetup.Levels.First().Id == _currentLevelId)
                {
                    // Play story audio
                    var audioSource = GetComponent<AudioSource>();
                    audioSource.Play();
                }

                // Example: "A<new_page><new_page>B" becomes the pages "A" and "B", because empty
                // entries are dropped.
                var message = LocalizationManager.Current.Localize(_level.InText).Split(new[] { "<new_page>" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();

                UnityEventAggregator.EventAggregator.SendMessage(new ShowLevelMessageMessage { LevelMessage = message });

                UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage()
                {
                    FadeType = FadeType.In
                });
                
                // The level UI stays hidden while the pages show; LoadLevelPrefab shows it again
                // after LevelMessageCompleteMessage.
                UnityEventAggregator.EventAggregator.SendMessage(new HideLevelUi());
            }
            else
            {
                LoadLevelPrefab();
            }
        }

        private void LoadLevelPrefab()
        {
            // Load level
            _currentLevel = Instantiate(Resources.Load<GameObject>("Prefabs/Levels/" + _level.Prefab));
            _currentLevel.transform.SetParent(transform);
            
            if (Singleton<Managers.SaveGameManager>.Instance.SaveData.Config.EnableColorblindMode)
            {
                ColorblindAdjust(_currentLevel);
            }
            
            // Load Hint text
            if (!string.IsNullOrEmpty(_level.LevelHintText))
            {
                var lht = _currentLevel.AddComponent<LevelHintText>();
                lht.HintText = LocalizationManager.Current.Localize(_level.LevelHintText);
            }
            
            // Example: prefab "Level 3" becomes "level 3" after ToLower, then "level3" with spaces
            // removed, giving the tag "level_level3".
            var levelTag = "level_" + _level.Prefab.ToLower().Replace(" ", "");
            var levelName = LocalizationManager.Current.Localize(levelTag);
            UnityEventAggregator.EventAggregator.SendMessage(new NewLevelMessage { Level = _currentLevel, Name = levelName });

            // LevelStartMessage is sent only from the fade-in callback, so the level starts after
            // the fade ends.
            UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage()
            {
                FadeType = FadeType.In,
                Callback = () =>
                {
                    UnityEventAggregator.EventAggregator.SendMessage(new LevelStartMessage());
                }
            });

            // The timer is shown only for levels that allow at least one clone.
            UnityEventAggregator.EventAggregator.SendMessage(new ShowLevelUi
            {
                ShowTimer = _level.ClonesAllowed > 0
            });
        }

        private void ColorblindAdjust(GameObject currentLevel)
        {
            // Sprites are matched by the sprite asset's name; any other name is left as it is.
            foreach (var sprite in currentLevel.GetComponentsInChildren<SpriteRenderer>())
            {
                if (sprite.sprite.name == "Exit")
                {
                    sprite.sprite = ExitColorblind;
                }
                else if (sprite.sprite.name == "Door")
                {
                    sprite.sprite = DoorColorblind;
                }
                else if (sprite.sprite.name == "Clone")
                {
                    sprite.sprite = CloneColorblind;
                }
            }
        }

        public void Handle(InLevelStoryMessage message)
        {
            // Marks that the next LevelMessageCompleteMessage ends an in-level story rather than
            // intro pages.
            _isInLevelMessage = true;
        }

        public void Handle(LevelMessageCompleteMessage message)
        {
            // A completion that belongs to an in-level story only clears the flag; any other
            // completion means the intro pages are done, so the level prefab is created.
            if (_isInLevelMessage)
            {
                _isInLevelMessage = false;
                return;
            }
            
            LoadLevelPrefab();
        }

        public void Handle(ReachedExitMessage message)
        {
            // Time, completion and challenges are recorded at once, while LoadNextLevel waits for
            // the fade-out callback.
            CheckBestTime();

            AddLevelIdToCompletedLevelsArray();

            AddChallenges(message);

            UnityEventAggregator.EventAggregator.SendMessage(new LevelStopMessage());
            
            UnityEventAggregator.EventAggregator.SendMessage(new FadeMessage()
            {
                FadeType = FadeType.Out,
                Callback = LoadNextLevel
            });
        }

        private void CheckBestTime()
        {
            // Seconds since the last StartRecordingMessage or ClearTimelineMessage; for example, a
            // start at 10.0 and an exit at 42.5 give 32.5, which replaces a stored 40.
            var currentTime = Time.time - _levelStartTime;
            // A level with no stored time gets float.MaxValue, so any first finish is recorded.
            var bestTime = Singleton<SaveGameManager>.Instance.SaveData.BestTimes.GetValueOrDefault(_level.Id, float.MaxValue);
            
            if (currentTime < bestTime)
            {
                Singleton<SaveGameManager>.Instance.SaveData.BestTimes[_level.Id] = currentTime;
                Singleton<SaveGameManager>.Instance.Save();
            }
        }
        
        private void AddLevelIdToCompletedLevelsArray()
        {
            // The Contains check keeps each id in the list once, but Save is called either way.
            if (!Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.Contains(_currentLevelId))
                Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.Add(_currentLevelId);
            
            Singleton<SaveGameManager>.Instance.Save();
        }

        private void AddChallenges(ReachedExitMessage message)
        {
            var completedWithPlayer = message.CompletedWithPlayer;
            var completedWithClone = message.CompletedWithClone;
            var completedWithNoDeaths = message.CompletedWithNoDeath;
            
            // Each challenge is awarded only if the level lists it and the exit message reports it
            // met; the three checks are independent, so one exit can award several.
            if (_level.Challenges.Has(ChallengeTypes.CompleteWithPlayer) && completedWithPlayer)
            {
                ChallengeManager.Current.Add(_level.Id, ChallengeTypes.CompleteWithPlayer);
            }
            
            if (_level.Challenges.Has(ChallengeTypes.CompleteWithClone) && completedWithClone)
            {
                ChallengeManager.Current.Add(_level.Id, ChallengeTypes.CompleteWithClone);
            }

            if (_level.Challenges.Has(ChallengeTypes.NoDeaths) && completedWithNoDeaths)
            {
                ChallengeManager.Current.Add(_level.Id, ChallengeTypes.NoDeaths);
            }
        }

        private void LoadNextLevel()
        {
            // Removes every child of the object named "Level" and every object tagged Player
            // before the next level is built.
            foreach (var child in GameObject.Find("Level").transform)
            {
                Destroy(((Transform) child).gameObject);
            }
            
            GameObject.FindGameObjectsWithTag("Player").ToList().ForEach(Destroy);

            // FindIndex gives -1 for an unknown id, so the index becomes 0 and play restarts at
            // the first level; with 5 levels, leaving index 4 gives 5, which is at least Count and
            // opens MainMenu.
            var currentLevelIndex = _gameSetup.Levels.FindIndex(x => x.Id == _currentLevelId) + 1;

            if (currentLevelIndex >= _gameSetup.Levels.Count)
            {
                SceneManager.LoadScene("MainMenu");
                return;
            }

            _level = _gameSetup.Levels[currentLevelIndex];
            _currentLevelId = _level.Id;
            
            // The next level is saved as current, so a later start resumes there.
            Singleton<SaveGameManager>.Instance.SaveData.CurrentLevel = _currentLevelId;
            Singleton<SaveGameManager>.Instance.Save();

            CurrentLevelPrefab = _level.Prefab;
            LoadLevelOrMessage();
        }
        
        public void Handle(StartRecordingMessage message)
        {
            // Starting a recording restarts the level timer used by CheckBestTime.
            _levelStartTime = Time.time;
        }
        
        public void Handle(ClearTimelineMessage message)
        {
            // Clearing the timeline restarts the level timer too.
            _levelStartTime = Time.time;
        }
    }
}
