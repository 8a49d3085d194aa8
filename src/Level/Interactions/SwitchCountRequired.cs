/*
 * Serves as an ISwitchable gate that powers its PowerLines once at least RequiredCount distinct
 * sources hold it on, and cuts them when the count drops below that. Sources such as
 * PowerLineSwitch call On and Off, repeating every frame. Update compares the count with the
 * requirement and sends On or Off to the lines only when the result changes. A child named
 * SpriteMask slides along x to show progress.
 */
using System.Collections.Generic;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class SwitchCountRequired : MonoBehaviour, ISwitchable, IListener<ResetLevelMessage>
    {
        public int RequiredCount;

        public List<Transform> PowerLines;

        /// <summary>
        /// This is the SpriteMask's local x offset when exactly RequiredCount sources are on.
        /// </summary>
        private readonly float _movementRequired = .26f;
        private bool _isOn;
        /// <summary>
        /// Each distinct source counts once, and Reset clears them all.
        /// </summary>
        private List<GameObject> _sources = new List<GameObject>();
        private Transform _spriteMask;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            _spriteMask = transform.Find("SpriteMask");

            EventAggregator.Register<ResetLevelMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            // _isOn ensures the lines receive a command only on a change. With RequiredCount zero
            // or less, the lines turn on at the first Update even with no sources.
            if (_sources.Count >= RequiredCount && !_isOn)
            {
                _isOn = true;
                PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().On());
            }
            else if (_sources.Count < RequiredCount && _isOn)
            {
                _isOn = false;
                PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().Off());
            }

            UpdateSpriteMask();
        }

        private void UpdateSpriteMask()
        {
            if (_spriteMask == null)
            {
                return;
            }

            // Each source is worth an equal share of 0.26. With RequiredCount 4, two sources
            // target x 0.13, and extra sources push past 0.26. The Lerp by 0.3 closes 30% of the
            // remaining gap each frame.
            float movement = _movementRequired / RequiredCount;
            _spriteMask.transform.localPosition = Vector3.Lerp(_spriteMask.transform.localPosition,
                new Vector3(movement * _sources.Count, 0, 0), .3f);
        }

        private void SafeOn(Transform x)
        {
            var switchable = x.GetComponent<ISwitchable>();
            if (switchable != null)
            {
                // This helper passes null as the source, so a target that tracks sources sees
                // every call through it as a single source.
                switchable.On(null);
            }
        }

        private void SafeOff(Transform x)
        {
            var switchable = x.GetComponent<ISwitchable>();
            if (switchable != null)
            {
                switchable.Off(null);
            }
        }

        /// <summary>
        /// Duplicate On calls are ignored, so a power line repeating On every frame counts once.
        /// </summary>
        public void On(GameObject source)
        {
            if (_sources.Contains(source))
            {
                return;
            }

            _sources.Add(source);
        }

        public void Off(GameObject source)
        {
            if (!_sources.Contains(source))
            {
                return;
            }

            _sources.Remove(source);
        }

        /// <summary>
        /// Reset forces the lines off and forgets all sources. If sources reach RequiredCount
        /// again, a later Update turns the lines back on.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            PowerLines.ForEach(p => p.GetComponent<PowerLineSwitch>().Off());
            _isOn = false;
            _sources.Clear();
        }
    }
}
