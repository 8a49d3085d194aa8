using Assets.Scripts.GUI;
using UnityEngine;

namespace Assets.Scripts.Level.Interactions
{
    /// <summary>
    /// Fades this object in, then fades it out and destroys it the first time the tracked object
    /// leaves its starting position.
    /// </summary>
    public class RemoveOnMove : MonoBehaviour
    {
        public GameObject TrackedObject;

        private Vector3 _position;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            _position = TrackedObject.transform.position;

            GetComponent<GuiFader>().FadeIn(null);
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            if (TrackedObject.transform.position != _position)
            {
                // Runs every frame once moved, so FadeOut may be asked for again before the
                // destroy happens.
                GetComponent<GuiFader>().FadeOut(() => Destroy(gameObject), true);
            }
        }
    }
}
