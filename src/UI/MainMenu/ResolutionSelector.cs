/*
 * Lets the player choose a screen resolution with horizontal input while this object is selected.
 * It builds a list of unique width and height pairs from Screen.resolutions in reversed order and
 * starts at the entry matching the current resolution. The choice is shown as text, tinted red
 * when it differs from the current resolution, and Apply sets it while keeping the fullscreen
 * mode. Label updates run in a short coroutine.
 */
using Assets.Scripts.Managers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public class ResolutionSelector : MonoBehaviour
    {
        public Image LeftButton, RightButton;
        public Text Text;
        private Color _default;
        /// <summary>
        /// Tint for a choice that differs from the current resolution.
        /// </summary>
        private readonly Color _red = new Color(0.96f, 0.6f, 0.62f, 1f);
        private List<Resolution> _resolutions;
        private int _index;
        private bool _canPress = false, _isCustomResolution = false;
        
        private void Start()
        {
            _resolutions = GetResolutions();

            // In dark mode the normal text colour is white; otherwise it is the colour the Text
            // already has.
            _default = Singleton<SaveGameManager>.Instance.SaveData.Config.DarkMode ? new Color(1f, 1f, 1f, 1f) : Text.color;
            
            _index = _resolutions.FindIndex(x => x.width == Screen.currentResolution.width && x.height == Screen.currentResolution.height);
            // If the current resolution is not in the list, _index stays -1 and the label shows
            // Screen.width by Screen.height.
            if (_index == -1)
            {
                _isCustomResolution = true;
            }
            else
            {
                _isCustomResolution = false;
            }
            
            UpdateResolution();
        }

        private static List<Resolution> GetResolutions()
        {
            var resolutions = new List<Resolution>();
            foreach (var resolution in Screen.resolutions)
            {
                // Entries are compared by width and height only, so modes that differ in refresh
                // rate collapse into the first one seen.
                if(!resolutions.Any(x => IsEqual(x, resolution)))
                    resolutions.Add(resolution);
            }
            resolutions.Reverse();
            return resolutions.ToList();
        }

        private void UpdateResolution()
        {
            // The label is refreshed after a 0.01 s WaitForSeconds rather than in the same call.
            StartCoroutine(Wait(() =>
            {
                var resolution = _index != -1 ? _resolutions[_index] : default(Resolution);

                // The custom size is shown only while _index is still -1; after the first press,
                // _index points into the list.
                if (_isCustomResolution && _index == -1)
                {
                    resolution.width = Screen.width;
                    resolution.height = Screen.height;
                }

                var isDifferent = !IsEqual(resolution, Screen.currentResolution);

                Text.text = $"{resolution.width} x {resolution.height}";
                Text.color = isDifferent ? _red : _default;
            }));
        }

        IEnumerator Wait(System.Action action)
        {
            yield return new WaitForSeconds(0.01f);
            action();
        }

        private static bool IsEqual(Resolution first, Resolution second)
        {
            return first.width == second.width && first.height == second.height;
        }

        private void Update()
        {
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject)
            {
                LeftButton.enabled = true;
                RightButton.enabled = true;

                // Left raises the index and right lowers it, with wrapping; from -1, right gives
                // -2, which wraps to Count-1, and with 5 entries, left from 4 wraps to 0.
                if (Input.GetAxisRaw("Horizontal") < 0)
                {
                    if (_canPress)
                    {
                        _index++;
                        if (_index > _resolutions.Count - 1)
                        {
                            _index = 0;
                        }
                        UpdateResolution();
                        _canPress = false;
                    }
                }
                else if (Input.GetAxisRaw("Horizontal") > 0)
                {
                    if (_canPress)
                    {
                        _index--;
                        if (_index < 0)
                        {
                            _index = _resolutions.Count - 1;
                        }
                        UpdateResolution();
                        _canPress = false;
                    }
                }
                else
                {
                    // Turns are edge-triggered: the axis must return to zero before the next one.
                    _canPress = true;
                }
            }
            else
            {
                LeftButton.enabled = false;
                RightButton.enabled = false;
            }
        }

        public void Apply()
        {
            // While a custom resolution is shown (_index -1), Apply does nothing.
            if (_index < 0 || _index >= _resolutions.Count)
                return;

            var resolution = _resolutions[_index];
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
            UpdateResolution();
        }
    }
}
