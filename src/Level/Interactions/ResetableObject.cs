/*
 * Records the object's position and rotation at Start and restores them on each ResetLevelMessage,
 * also stopping any 2D rigidbody movement.
 */
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.Level.Interactions
{
    public class ResetableObject : MonoBehaviour, IListener<ResetLevelMessage>
    {
        /// <summary>
        /// The position is stored as a Vector2, so assigning it back to the 3D position sets z to
        /// zero.
        /// </summary>
        private Vector2 _originalPosition;
        private Quaternion _originalRotation;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            _originalPosition = transform.position;
            _originalRotation = transform.rotation;

            EventAggregator.Register<ResetLevelMessage>(this);
        }

        private void OnDestroy()
        {
            EventAggregator.UnRegister<ResetLevelMessage>(this);
        }

        public void Handle(ResetLevelMessage message)
        {
            transform.position = _originalPosition;
            transform.rotation = _originalRotation;

            // The rigidbody is optional. Only its linear velocity is cleared; angular velocity is
            // left as it was.
            var body = GetComponent<Rigidbody2D>();
            if (body != null)
            {
                body.velocity = Vector2.zero;
            }
        }
    }
}
