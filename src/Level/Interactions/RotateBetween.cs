/*
 * Rotates the object back and forth continuously between its starting rotation and EndRotation at
 * MoveSpeed degrees per second, and snaps it back to the start on ResetLevelMessage.
 */
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class RotateBetween : MonoBehaviour, IListener<ResetLevelMessage>
    {
        public Vector3 EndRotation;
        public float MoveSpeed;

        private bool _rotateBack;
        private Quaternion _startRotation;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            EventAggregator.Register<ResetLevelMessage>(this);
            _startRotation = transform.rotation;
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
            // Direction flips only when a limit is reached. RotateTowards lands exactly on its
            // target because it never overshoots. With MoveSpeed 90 and a 90-degree turn on z,
            // each leg takes one second.
            if (transform.rotation == _startRotation)
            {
                _rotateBack = false;
            }
            else if (transform.rotation == Quaternion.Euler(EndRotation))
            {
                _rotateBack = true;
            }

            if (_rotateBack)
            {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation, _startRotation,
                    MoveSpeed * Time.deltaTime);
            }
            else
            {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    Quaternion.Euler(EndRotation), MoveSpeed * Time.deltaTime);
            }
        }

        /// <summary>
        /// Clearing _rotateBack restarts motion toward EndRotation. Update would clear it anyway,
        /// since the rotation now equals the start.
        /// </summary>
        public void Handle(ResetLevelMessage message)
        {
            _rotateBack = false;
            transform.rotation = _startRotation;
        }
    }
}
