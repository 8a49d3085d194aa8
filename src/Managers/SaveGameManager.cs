/*
 * Keeps the game's save data in a singleton component and persists it as one JSON string under the
 * save-game key through FileBasedPrefs. Defaults are created in Start, and stored data is loaded
 * on the first Update unless SkipLoading is set. Loading also applies the saved language, vsync
 * and dark-mode settings. SaveGame and SaveGameConfig are the serialized shapes.
 */
namespace Assets.Scripts.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Plugins.FileBasedPrefs;
    using Localization;
    using Newtonsoft.Json;
    using UI.MainMenu;
    using UnityEngine;
    using UnityEventAggregator;

    public class SaveGameManager : Singleton<SaveGameManager>
    {
        public SaveGame SaveData;

        private bool _isLoaded;

        public bool SkipLoading;

        private void Start()
        {
            // Defaults exist from Start, so config can be read before the load in Update replaces
            // them.
            SaveData = new SaveGame();
        }

        private void Update()
        {
            if (!_isLoaded && !SkipLoading)
            {
                LoadData();
                // Set after loading so the load runs only once.
                _isLoaded = true;
            }
        }

        public void Save()
        {
            // LastUpdated records the local time of each save.
            SaveData.LastUpdated = DateTime.Now;
            var json = JsonConvert.SerializeObject(SaveData);
            FileBasedPrefs.SetString("save-game", json);
        }

        public void LoadData(Action onLoaded = null)
        {
            FileBasedPrefs.ClearCache();
            var saveGame = JsonConvert.DeserializeObject<SaveGame>(FileBasedPrefs.GetString("save-game", ""));
            // A null deserialization result falls back to a fresh SaveGame with defaults.
            SaveData = saveGame ?? new SaveGame();

            // SwitchLanguage rebuilds the localization instance and calls Save, so loading also
            // writes the save back.
            LocalizationManager.Current.SwitchLanguage(SaveData.Config.Language);
            // VSync on means sync every frame (1); off disables it (0).
            QualitySettings.vSyncCount = Singleton<SaveGameManager>.Instance.SaveData.Config.VSync ? 1 : 0;
            EventAggregator.SendMessage(new DarkModeSettingChanged());

            onLoaded?.Invoke();
        }
    }

    public class SaveGame
    {
        public string CurrentLevel;
        public List<string> CompletedLevels;
        public Dictionary<string, float> BestTimes;
        public int Deaths;
        public SaveGameConfig Config;
        public DateTime LastUpdated;

        public SaveGame()
        {
            CompletedLevels = new List<string>();
            BestTimes = new Dictionary<string, float>();
            Config = new SaveGameConfig();
            Config.Language = GetDefaultLanguage();
            Config.InputDevice = InputDevice.Keyboard.ToString();
            // LastUpdated stays at DateTime.MinValue until the first Save.
            LastUpdated = DateTime.MinValue;
        }

        /// <summary>
        /// Matches the lower-cased system language, such as english, against the Language list's
        /// ApiLanguageCode and returns that entry's web API code, or en when nothing matches.
        /// </summary>
        private string GetDefaultLanguage()
        {
            var language = Language.Languages
                .FirstOrDefault(x => x.ApiLanguageCode == Application.systemLanguage.ToString().ToLower())?.WebApiLanguageCode;

            if (!string.IsNullOrEmpty(language))
            {
                return language;
            }

            return "en";
        }
    }

    public class SaveGameConfig
    {
        public bool StupidCameraEffects;
        public bool EnablePlayerTrail;
        public bool DisableStory;
        public bool DisableHints;
        public bool DisableMusic;
        public bool DisableVibration;
        public bool EnableColorblindMode;
        public bool VSync;
        public bool DarkMode;
        public string Language;
        public string InputDevice;
    }
}
