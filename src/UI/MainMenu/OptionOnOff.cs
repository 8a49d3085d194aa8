/*
 * Toggles one boolean in the saved config, chosen by Name, and shows it as a checkmark. Start
 * reads the current value, OnPress flips it and writes it back, and UpdateImage tints both images
 * by the dark mode setting. Changing DarkMode sends DarkModeSettingChanged, which registered
 * OptionOnOff instances handle by updating their tint.
 */
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class OptionOnOff : MonoBehaviour, IListener<DarkModeSettingChanged>
    {
        public string Name;
        public Image Checkmark;
        public Image Background;
        private bool _value;

        private void Start()
        {
            var config = Singleton<SaveGameManager>.Instance.SaveData.Config;
            // If Name matches no case, _value stays false, and OnPress then flips only the local
            // value without writing any setting.
            switch (Name)
            {
                case "DisableHints":
                    _value = config.DisableHints;
                    break;
                case "DisableStory":
                    _value = config.DisableStory;
                    break;
                case "DisableMusic":
                    _value = config.DisableMusic;
                    break;
                case "DisableVibration":
                    _value = config.DisableVibration;
                    break;
                case "EnableColorblindMode":
                    _value = config.EnableColorblindMode;
                    break;
                case "DarkMode":
                    _value = config.DarkMode;
                    break;
            }

            UpdateImage();

            EventAggregator.Register<DarkModeSettingChanged>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<DarkModeSettingChanged>(this);
        }

        public void OnPress()
        {
            _value = !_value;

            // This changes the config object held by SaveGameManager; this method makes no Save
            // call.
            var config = Singleton<SaveGameManager>.Instance.SaveData.Config;
            switch (Name)
            {
                case "DisableHints":
                    config.DisableHints = _value;
                    break;
                case "DisableStory":
                    config.DisableStory = _value;
                    break;
                case "DisableMusic":
                    config.DisableMusic = _value;
                    break;
                case "DisableVibration":
                    config.DisableVibration = _value;
                    break;
                case "EnableColorblindMode":
                    config.EnableColorblindMode = _value;
                    break;
                case "DarkMode":
                    config.DarkMode = _value;
                    // Sent after the config is updated, so handlers that read DarkMode see the new
                    // value.
                    EventAggregator.SendMessage(new DarkModeSettingChanged());
                    break;
            }

            UpdateImage();
        }

        public void GetValue()
        {

        }

        private void UpdateImage()
        {
            // The tint is full white (1) in dark mode and mid grey (0.5) otherwise. The checkmark
            // is shown only when the option is on.
            var value = Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode ? 1f : .5f;
            Checkmark.color = new Color(value, value, value, 1f);
            Background.color = new Color(value, value, value, 1f);
            Checkmark.enabled = _value;
        }

        public void Handle(DarkModeSettingChanged message)
        {
            UpdateImage();
        }
    }
}
