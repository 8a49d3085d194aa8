/*
 * Serves as an ISwitchable target that turns toward EndRotation while at least one source holds it
 * on, and back to its starting rotation otherwise, at MoveSpeed degrees per second. Sources are
 * kept as a list of distinct GameObjects. Repeated On or Off calls from the same power line
 * therefore count once.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class RotateSwitch : MonoBehaviour, ISwitchable, IListener<ResetLevelMessage>
    {
        /// <summary>
        /// Start captures this from the current rotation, overwriting any earlier value.
        /// </summary>
        [HideInInspector] public Quaternion StartRotation;
        public Vector3 EndRotation;
        public float MoveSpeed;
        public bool IsOn;

        private bool _defaultOnValue;
        /// <summary>
        /// Each distinct source counts once. Power lines call On every frame while powered, so
        /// duplicates must be rejected.
        /// </summary>
        private readonly List<GameObject> _sources = new List<GameObject>();

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            EventAggregator.Register<ResetLevelMessage>(this);

            StartRotation = transform.rotation;
            _defaultOnValue = IsOn;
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
            // IsOn is recomputed from the sources every frame, so an inspector value only matters
            // until the first Update. Start saves that value for resets.
            IsOn = _sources.Count > 0;

            if (IsOn)
            {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    Quaternion.Euler(EndRotation), MoveSpeed * Time.deltaTime);
            }
            else
            {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation, StartRotation,
                    MoveSpeed * Time.deltaTime);
            }
        }

        public void On(GameObject source)
        {
            if (!_sources.Contains(source))
            {
                _sources.Add(source);
            }
        }

        public void Off(GameObject source)
        {
            if (_sources.Contains(source))
            {
                _sources.Remove(source);
            }
        }

        /// <summary>
        /// Reset snaps back instantly and forgets all sources. A later Off from a power line then
        /// finds nothing to remove.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            IsOn = _defaultOnValue;
            transform.rotation = StartRotation;
            _sources.Clear();
        }
    }
}
