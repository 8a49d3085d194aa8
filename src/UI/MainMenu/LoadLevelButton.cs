/*
 * One level entry in the level-select grid. Setup fills in the title, screenshot and best time for
 * a level and stores its id. OnPress plays a sound, saves that id as the current level and
 * requests a fade-out whose callback loads the Game scene. In dark mode, Start swaps the child
 * Animator's controller for DarkMode.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Localization;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Models;
using Assets.Scripts.Story;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class LoadLevelButton : MonoBehaviour
    {
        /// <summary>
        /// Stays "0" until Setup runs, and LevelSelectNavigationOverride skips buttons that still
        /// hold "0".
        /// </summary>
        public string LevelId = "0";

        public AudioClip Transition;
        public Text Title;
        public Image Screenshot;
        public Text BestTimeText;

        public RuntimeAnimatorController DarkMode;
        private void Start()
        {
            var config = Singleton<SaveGameManager>.Instance.SaveData.Config;
            if (config.DarkMode)
            {
                var animator = GetComponentInChildren<Animator>();
                animator.runtimeAnimatorController = DarkMode;
            }
        }

        public void OnPress()
        {
            var source = GetComponentInChildren<AudioSource>();
            source.PlayOneShot(Transition);
            // The id is saved before the fade starts, so the choice is stored before Callback
            // loads the Game scene.
            Singleton<SaveGameManager>.Instance.SaveData.CurrentLevel = LevelId;
            Singleton<SaveGameManager>.Instance.Save();


            EventAggregator.SendMessage(new FadeMessage
            {
                Callback = Callback,
                FadeType = FadeType.Out
            });
        }

        private void Callback()
        {
            SceneManager.LoadScene("Game");
        }

        public void Setup(Story.Level level, bool isComplete)
        {
            // The key is "level_" plus the prefab name in lower case with spaces removed, so a
            // prefab named "Big Room" gives "level_bigroom".
            var title = LocalizationManager.Current.Localize("level_" + level.Prefab.ToLower().Replace(" ", ""));

            Title.text = title;

            // Levels not yet completed get a reddish title.
            if (!isComplete)
            {
                Title.color = new Color(1f, 0.41f, 0.38f);
            }

            LevelId = level.Id;
            Screenshot.sprite  = Resources.Load<Sprite>("Images/LevelScreenshots/" + level.Prefab);

            // A level with no entry in BestTimes gets float.MaxValue, which the branch below
            // treats as no time and answers with empty text.
            var bestTime = Singleton<SaveGameManager>.Instance.SaveData.BestTimes.GetValueOrDefault(level.Id, float.MaxValue);
            if (bestTime == float.MaxValue)
            {
                BestTimeText.text = string.Empty;
            }
            else
            {
                // Whole hours count as minutes. For example, 75.456 s becomes minutes "01",
                // seconds "15", and msec "456" shortened to "45", giving 01:15:45.
                var timespan = TimeSpan.FromSeconds(bestTime);
                var minutes = ((int)timespan.TotalMinutes).ToString().PadLeft(2, '0');
                var seconds = timespan.Seconds.ToString().PadLeft(2, '0');
                var msec = timespan.Milliseconds.ToString().PadLeft(3, '0').Substring(0,2);

                var bt = LocalizationManager.Current.Localize("ui_best_time");

                BestTimeText.text = bt + ": <i>" + minutes + ":" + seconds + ":" + msec + "</i>";
            }
        }
    }
}
