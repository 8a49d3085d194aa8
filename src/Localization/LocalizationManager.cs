/*
 * Loads the strings for the saved language from a JSON file in Resources into a key-to-text
 * dictionary and looks texts up by key. On lookup it replaces controller:name placeholders with
 * the text for the current input device. One instance is created lazily through Current; switching
 * language saves the choice, replaces that instance and announces the change.
 */
namespace Assets.Scripts.Localization
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Managers;
    using Messages.UI;
    using Newtonsoft.Json;
    using UnityEngine;
    using UnityEventAggregator;

    public class LocalizationManager
    {
        private static LocalizationManager _current;
        private readonly Dictionary<string, string> _dictionary;

        public static LocalizationManager Current { get { return _current ?? (_current = new LocalizationManager()); } }

        public LocalizationManager()
        {
            // Falls back to en when the save manager, its data or its config is missing; an empty
            // saved language is also replaced by en and saved.
            var language = Singleton<SaveGameManager>.Instance?.SaveData?.Config?.Language ?? "en";

            if (string.IsNullOrEmpty(language))
            {
                language = "en";
                Singleton<SaveGameManager>.Instance.SaveData.Config.Language = language;
                Singleton<SaveGameManager>.Instance.Save();
            }

            // Expects a TextAsset named strings.<language> in Resources, for example strings.en.
            var textAsset = Resources.Load("strings." + language) as TextAsset;

            _dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(textAsset.text);
        }

        public void SwitchLanguage(string language)
        {
            Singleton<SaveGameManager>.Instance.SaveData.Config.Language = language;
            Singleton<SaveGameManager>.Instance.Save();
            _current = new LocalizationManager();

            EventAggregator.SendMessage(new LanguageChangedMessage());
        }

        public string Localize(string key)
        {
            if (_dictionary == null || !_dictionary.ContainsKey(key))
            {
                // A missing key returns a visible placeholder text rather than throwing.
                return "Failed to localize: " + key;
            }

            return FixControls(_dictionary[key]);
        }

        private string FixControls(string message)
        {
            // Each pass handles the first placeholder. For controller:jump with input device
            // Keyboard, it looks up controls_jump_keyboard and replaces every occurrence. The loop
            // ends when no placeholder remains, or when the first one has no matching entry.
            while (true)
            {
                string controllerRegex = "controller:([\\w_]+)";
                var matches = Regex.Matches(message, controllerRegex);
                if (matches.Count > 0 && matches[0].Groups.Count > 1)
                {
                    var valueToMatch = matches[0].Value.Split(':')[1];
                    var lookfor = "controls_" + valueToMatch + "_" + Singleton<SaveGameManager>.Instance.SaveData.Config.InputDevice.ToLower();
                    if (_dictionary.ContainsKey(lookfor))
                    {
                        message = message.Replace("controller:" + valueToMatch, _dictionary[lookfor]);
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return message;
        }
    }
}
