/*
 * Drives a full-screen fade by changing FadeImage's alpha each frame. It starts fully opaque and
 * fading in. A FadeMessage sets the direction and replaces the stored callback, and announces the
 * change with FadeStartMessage. When the alpha reaches 0 or 1, the fade stops, FadeEndMessage is
 * sent and the callback runs unless IgnoreCallback is set.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.GUI
{
    public class Fader : MonoBehaviour, IListener<FadeMessage>
    {
        public float FadeSpeed = 5;
        public Graphic FadeImage;

        public bool IgnoreCallback;

        private FadeType _fadeType;
        private System.Action _callback;
        private float _fadeAlpha;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            // Starting at full alpha with FadeType.In makes the scene open from a covered screen
            // and fade it away.
            _fadeAlpha = 1;
            _fadeType = FadeType.In;

            // In the scene named "Game", finishing this first fade-in sends LevelStartMessage.
            if (SceneManager.GetActiveScene().name == "Game")
            {
                _callback = () => { EventAggregator.SendMessage(new LevelStartMessage()); };
            }

            EventAggregator.Register<FadeMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<FadeMessage>(this);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            if (_fadeType == FadeType.In)
            {
                // The step scales with frame time, so with FadeSpeed 5 a full fade takes about 0.2
                // seconds at any frame rate.
                _fadeAlpha -= FadeSpeed * Time.deltaTime;
                if (_fadeAlpha < 0)
                {
                    _fadeAlpha = 0;
                    _fadeType = FadeType.None;
                    EventAggregator.SendMessage(new FadeEndMessage {FadeType = FadeType.In});

                    // The callback stays stored after it runs. Setting FadeType.None stops it from
                    // firing again until the next FadeMessage replaces it.
                    if (_callback != null && !IgnoreCallback)
                    {
                        _callback();
                    }
                }
            }
            else if (_fadeType == FadeType.Out)
            {
                _fadeAlpha += FadeSpeed * Time.deltaTime;
                if (_fadeAlpha > 1)
                {
                    _fadeAlpha = 1;
                    _fadeType = FadeType.None;
                    EventAggregator.SendMessage(new FadeEndMessage {FadeType = FadeType.Out});

                    if (_callback != null && !IgnoreCallback)
                    {
                        _callback();
                    }
                }
            }

            // Dark mode fades through black, otherwise through white. When SaveData is null, white
            // is used.
            int value = SaveGameManager.Instance.SaveData != null &&
                        SaveGameManager.Instance.SaveData.Config.DarkMode
                ? 0
                : 1;
            FadeImage.color = new Color(value, value, value, _fadeAlpha);
        }

        public void Handle(FadeMessage message)
        {
            _fadeType = message.FadeType;
            // A message arriving mid-fade continues from the current alpha. For example, a
            // fade-out started at alpha 0.4 only has 0.6 left to cover.
            _callback = message.Callback;

            EventAggregator.SendMessage(new FadeStartMessage());
        }
    }
}
