/*
 * Lets the player cycle the game language with horizontal input while this object is the selected
 * UI element. Start shows the saved language. Update shows the arrow images only while the object
 * is selected and turns each push of the axis into one step. SelectLanguage wraps the index and
 * tells LocalizationManager to switch.
 */
using Assets.Scripts.Localization;
using Assets.Scripts.Managers;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public class LanguageSelector : MonoBehaviour
    {
        public Image LeftButton;
        public Image RightButton;
        public Text Text;

        private int _languageIndex = 0;
        private bool _canPress = false;

        // Use this for initialization
        private void Start ()
        {
            var code = Singleton<SaveGameManager>.Instance.SaveData.Config.Language;
            // First throws if no entry has the saved code, so the config language must be one of
            // the codes in Language.Languages.
            var l = Language.Languages.First(x => x.WebApiLanguageCode == code);
            _languageIndex = Language.Languages.IndexOf(l);
            Text.text = l.NativeName;
            LeftButton.enabled = false;
            RightButton.enabled = false;
        }

        // Update is called once per frame
        private void Update ()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                LeftButton.enabled = true;
                RightButton.enabled = true;

                // _canPress works as an edge latch: a held stick gives a single step, and the axis
                // must return to zero (the else branch) before the next step. It starts false, so
                // input already held when the object becomes selected is ignored until it is
                // released.
                if (Input.GetAxisRaw("Horizontal") < 0)
                {
                    if (_canPress)
                    {
                        SelectLanguage(-1);
                        _canPress = false;
                    }
                }
                else if (Input.GetAxisRaw("Horizontal") > 0)
                {
                    if (_canPress)
                    {
                        SelectLanguage(1);
                        _canPress = false;
                    }
                }
                else
                {
                    _canPress = true;
                }
            }
            else
            {
                LeftButton.enabled = false;
                RightButton.enabled = false;
            }
        }

        private void SelectLanguage(int indexDelta)
        {
            _languageIndex += indexDelta;

            // The index wraps at both ends. With 13 languages, stepping left from index 0 gives
            // 12, and stepping right from 12 gives 0.
            if (_languageIndex < 0)
            {
                _languageIndex = Language.Languages.Count - 1;
            }

            if (_languageIndex >= Language.Languages.Count)
            {
                _languageIndex = 0;
            }

            var l = Language.Languages[_languageIndex];

            Text.text = l.NativeName;
            LocalizationManager.Current.SwitchLanguage(l.WebApiLanguageCode);
        }
    }
}
