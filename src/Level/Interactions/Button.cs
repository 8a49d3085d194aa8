using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Level.Interactions
{
    /// <summary>
    /// A floor button, on while anything stands in its trigger.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public List<GameObject> _colliders = new List<GameObject>();

        public bool IsOn
        {
            get { return _colliders.Count > 0; }
        }

        private void Update()
        {
            // Removes destroyed objects that never fired a trigger exit.
            _colliders = _colliders.Where(x => x != null).ToList();
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            _colliders.Add(collider.gameObject);
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            _colliders.Remove(collider.gameObject);
        }
    }
}
