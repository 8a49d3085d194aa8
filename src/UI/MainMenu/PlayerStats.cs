/*
 * Fills the main menu stats from save data: the death count, and the sum of best times over
 * completed levels shown as minutes:seconds:hundredths. In dark mode it also swaps the child
 * Animator's controller.
 */
using System;
using Assets.Scripts.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Managers;


namespace Assets.Scripts.UI.MainMenu
{
    public class PlayerStats : MonoBehaviour
    {
        public Text TotalTime, TotalDeaths;
        public RuntimeAnimatorController DarkMode;
        
        private void Start()
        {
            var deaths = Singleton<SaveGameManager>.Instance.SaveData.Deaths;
            TotalDeaths.text = deaths.ToString();
            TotalTime.text = CalcTime();

            if (Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode)
                GetComponentInChildren<Animator>().runtimeAnimatorController = DarkMode;
        }
        
        private string CalcTime()
        {
            float totalTime = 0;
            Singleton<SaveGameManager>.Instance.SaveData.CompletedLevels.ForEach(x =>
            {
                // A completed level with no stored best time adds 0.
                var time = Singleton<SaveGameManager>.Instance.SaveData.BestTimes.GetValueOrDefault(x, 0f);
                totalTime += time;
            });

            var timespan = TimeSpan.FromSeconds(totalTime);

            // TotalMinutes is used, so minutes go past 59; for example, 150 minutes shows as
            // "150".
            var min = ((int)timespan.TotalMinutes).ToString().PadLeft(2, '0');
            var sec = timespan.Seconds.ToString().PadLeft(2, '0');
            // Example: 125.678 s gives "02", "05", and 678 ms trimmed to "67", so "02:05:67"; 5 ms
            // pads to "005" and shows "00".
            var ms = timespan.Milliseconds.ToString().PadLeft(3, '0').Substring(0,2);

            return $"{min}:{sec}:{ms}";
        }
    }
}
