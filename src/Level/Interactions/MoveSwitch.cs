using System.Collections.Generic;
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    /// <summary>
    /// Moves toward EndPosition while at least one source holds it on and back to its start
    /// position when none do; several sources may share it.
    /// </summary>
    public class MoveSwitch : MonoBehaviour, ISwitchable, IListener<ResetLevelMessage>
    {
        public Vector3 EndPosition;
        public float MoveSpeed;
        public bool IsOn;

        private Vector3 _startPosition;
        private readonly List<GameObject> _sources = new List<GameObject>();

        private void Start()
        {
            EventAggregator.Register<ResetLevelMessage>(this);
            _startPosition = transform.localPosition;
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        private void Update()
        {
            IsOn = _sources.Count > 0;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition,
                IsOn ? EndPosition : _startPosition, MoveSpeed * Time.deltaTime);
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
            _sources.Remove(source);
        }

        public void Handle(ResetLevelMessage message)
        {
            IsOn = false;
            transform.localPosition = _startPosition;
            _sources.Clear();
        }
    }
}
