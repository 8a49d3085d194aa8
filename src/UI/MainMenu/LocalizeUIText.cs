/*
 * Translates the Text in its children through LocalizationManager once on the first Update, and
 * again on each LanguageChangedMessage.
 */
using Assets.Scripts.Localization;
using Assets.Scripts.Messages.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
    public class LocalizeUIText : MonoBehaviour, IListener<LanguageChangedMessage>
    {
        /// <summary>
        /// Taken from the Text's authored content the first time Localize runs. Later passes then
        /// translate that original key, not the text that was already translated.
        /// </summary>
        private string _key;
        private bool _lateStart;

        private void Awake()
        {
            // Registered in Awake, so a language change before the first Update is still handled,
            // and the key is captured at that point.
            EventAggregator.Register<LanguageChangedMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<LanguageChangedMessage>(this);
        }

        private void Update()
        {
            if (!_lateStart)
            {
                _lateStart = true;
                Localize();
            }
        }

        private void Localize()
        {
            var text = this.GetComponentInChildren<Text>();
            if (text != null)
            {
                if (string.IsNullOrEmpty(_key))
                {
                    _key = text.text;
                }

                text.text = LocalizationManager.Current.Localize(_key);
            }
        }

        public void Handle(LanguageChangedMessage message)
        {
            Localize();
        }
    }
}
