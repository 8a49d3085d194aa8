namespace Assets.Scripts.Level
{
    using Assets.Scripts.GUI;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Managers;
    using UnityEngine;

    /// <summary>
    /// Shows the localized Message in the level's LevelHint while an object whose name starts with
    /// "Player" is inside the trigger. Otherwise the hint's starting text is put back in place of
    /// that message.
    /// </summary>
    public class TutorialMessageTrigger : MonoBehaviour
    {
        [TextArea]
        public string Message;

        private string _localizedMessage;
        private string _defaultMessage;

        bool _isInitialized;
        private GameObject _player;
        private LevelHint _hint;
        private bool _isTriggered;
        private bool _isShown;

        void Start()
        {
            if (Singleton<SaveGameManager>.Instance.SaveData.Config.DisableHints)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Initialization is done lazily in Update so that the LevelHint and the localization are
        /// ready by then.
        /// </summary>
        void Update()
        {
            if (!_isInitialized)
            {
                Initialize();
            }

            if (_isTriggered)
            {
                // A player destroyed while inside the trigger never raises an exit event, so the
                // trigger is reset here.
                if (_player == null)
                {
                    _isTriggered = false;
                    return;
                }
                _hint.Text.text = _localizedMessage;
                _isShown = true;
            }
            else if (_isShown)
            {
                _hint.Text.text = _defaultMessage;
                _isShown = false;
            }
        }

        void Initialize()
        {
            _hint = FindObjectOfType<LevelHint>();
            // The hint's text at first use is kept and restored once no player is inside.
            _defaultMessage = _hint.Text.text;
            _localizedMessage = LocalizationManager.Current.Localize(Message);
            _isInitialized = true;
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.name.StartsWith("Player"))
            {
                _player = collider.gameObject;
                _isTriggered = true;
            }
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.name.StartsWith("Player"))
            {
                _player = null;
                _isTriggered = false;
            }
        }
    }
}
