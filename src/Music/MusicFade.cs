/*
 * Fades its AudioSource from StartVolume toward the volume set on the source, and holds it silent
 * while the saved config disables music.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.Music
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicFade : MonoBehaviour
    {
        public float StartVolume;

        private AudioSource _audioSource;
        private float _defaultVolume;
        private float _currentVolume;

        private void Start()
        {

            if (Singleton<SaveGameManager>.Instance.SaveData != null && Singleton<SaveGameManager>.Instance.SaveData.Config.DisableMusic)
            {
                StartVolume = 0f;
                _defaultVolume = 0f;
            }

            _audioSource = GetComponent<AudioSource>();
            // The source's starting volume becomes the fade target and is read before StartVolume
            // replaces it.
            _defaultVolume = _audioSource.volume;
            _currentVolume = _audioSource.volume = StartVolume;
        }

        private void Update()
        {
            // With a step of 0.25 * deltaTime, a fade from 0 to 1 lasts about four seconds if the
            // extension moves by at most the step.
            _currentVolume = _currentVolume.MoveTowards(_defaultVolume, 0.25f * Time.deltaTime);
            // Checked every frame, so toggling the setting mutes at once; with no save data loaded
            // the music plays.
            if (Singleton<SaveGameManager>.Instance.SaveData != null && Singleton<SaveGameManager>.Instance.SaveData.Config.DisableMusic)
            {
                _currentVolume = 0;
                _audioSource.volume = 0;
            }

            _audioSource.volume = _currentVolume;
        }
    }
}
